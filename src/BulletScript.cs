using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal; // Needed for setting URP 2D Light options
using UnityEngine.UI;

/// <summary>
/// Behaviour is chosen by the game object's name, which the spawner sets before Start runs. Start
/// may rename a player bullet to "piercingPlayerBullet" or "explodingPlayerBullet" plus one digit
/// from 0 to 9. The other checks strip exactly one trailing character to match these names.
/// </summary>
public class BulletScript : MonoBehaviour
{
    //vars
    public List<Vector3> piercedObjectsList; // For pierce shot upgrade
    private float startScale;
    public float speed;
    public float range = 0.5f;
    public float explosionCouldown;
    float piercingRandomNumber; // For pierce shot upgrade
    float explosiveRandomNumber; // For explosive shot upgrade
    private bool hasToEmitParticles = true;
    float obstacleCounter; // Check how many times the total laser shape overlaps

    private Vector3 firstPosition;
    public Vector3 direction;
    public Light2D light2D;
    public GameManagerScript gameManager;
    public PlayerScript player;
    public Rigidbody2D rb;
    public CircleCollider2D explosionArea;
    public BoxCollider2D bulletCollider;
    public SpriteRenderer spriteRenderer;
    public ParticleSystem explosionParticles;
    public ParticleSystem bulletParticles;
    private bool HasStart;
    private bool hasExploded;
    private bool hasBeenDestroyedFromOldAge;

    // Audio
    public AudioClip[] audioClips;
    private int soundIndex = -1; // Sound selected when the bullet is destroyed

    //when something enter the trigger
    void OnTriggerEnter2D(Collider2D collision)
    {
        // If something enters the trigger but it's not itself, it's an obstacle or it's not a shot from the player
        if (collision.gameObject.tag != "Bullet" && collision.gameObject.name != "laser(Clone)" && collision.gameObject.name != "explodingSquareBulletC" && collision.gameObject.name != "explodingTriangleB")
        {
            /*-------------Enemy shots behavior-------------*/
            // If this bullet is the one shot by the square C, it starts to explode and change its name to "explodingSquareBulletC".
            // Because if there was no name change, the bullet would only create its explosion at the start. The explosion would only have one "1"
            if (this.name == "squareCBullet")
            {
                if (!hasExploded)
                {
                    // The bullet shrinks after its range, so the radius is scaled back up by the
                    // shrink ratio. For example, a start scale of 0.02 and a current scale of 0.01
                    // doubles the radius.
                    explosionArea.radius *= startScale / this.transform.localScale.x;
                    gameManager.Explode(explosionArea, gameManager.scColor + gameManager.grayColor, gameManager.scColor - gameManager.grayColor, 150, 0.05f, explosionParticles, this.transform.position);
                    // The rename must come before the "destroy non-generated bullets" check below.
                    // Otherwise that check destroys it at once, cancelling the 0.1 s explosion.
                    // The new name also stops other bullets from reacting to this explosion.
                    this.name = "explodingSquareBulletC";
                    soundIndex = 1;
                    // The delay keeps the collider alive long enough for the explosion to
                    // register.
                    Destroy(this.gameObject, 0.1f);
                    hasExploded = true;
                }
            }

            /*-------------Player shots behavior-------------*/
            // If this bullet is the one shot by the player
            if (this.name == "playerBullet" || this.name.Substring(0, this.name.Length - 1) == "piercingPlayerBullet" || this.name.Substring(0, this.name.Length - 1) == "explodingPlayerBullet")
            {
                // The name checks above strip one character because the digit suffix added in
                // Start is always a single digit.
                if (!hasExploded)
                {
                    // Explosive upgrade
                    // Check if the upgrade is activated by the player and if the random number is below the pourcentage
                    if (explosiveRandomNumber < player.explosiveShotPourcentage && !hasExploded)
                    {
                        // The roll comes from Start. When both upgrades hit, Start forces the
                        // piercing roll to 500, so a bullet never explodes and pierces at once.
                        explosionArea.radius *= startScale / this.transform.localScale.x;
                        gameManager.Explode(explosionArea, gameManager.playerColor + gameManager.grayColor, gameManager.playerColor - gameManager.grayColor, 150, 0.05f, explosionParticles, this.transform.position);
                        Destroy(this.gameObject, 0.1f);
                        hasExploded = true;
                    }

                    // Pierce upgrade
                    // Check if the upgrade is activated by the player and if the random number is below the pourcentage
                    if (piercingRandomNumber < player.piercingShotPourcentage)
                    {
                        // Set now so that OnDestroy plays the impact sound when the pierce budget
                        // runs out.
                        soundIndex = 0;
                        // Obstacles that share a localScale count as one entry. Hitting any of
                        // them again adds nothing and emits no particles.
                        if (!piercedObjectsList.Contains(collision.gameObject.transform.localScale))
                        {
                            obstacleCounter += 1;
                            // Adds the localScale vector because it's a value that's the same for all instances of an object
                            piercedObjectsList.Add(collision.gameObject.transform.localScale);
                            // The bullet survives pierceableTargetsNumber distinct obstacles and
                            // dies on the next one. With 2, the third new obstacle destroys it.
                            if (obstacleCounter > player.pierceableTargetsNumber)
                            {
                                Destroy(this.gameObject);
                            }
                            else
                            {
                                playSound(2); // Sound for bullet pierce
                            }
                            // Particles for the obstacles hit
                            hasToEmitParticles = true;
                        }
                        else
                        {
                            // Particles for already hit obstacles
                            hasToEmitParticles = false;
                        }
                    }
                }
            }

            // If it's the bullet shot by the player
            if (this.name == "playerBullet")
            {
                soundIndex = 0; // Sound for bullet impact
            }

            // If it's not one of the generated player bullets, destroy
            if (this.name.Substring(0, this.name.Length - 1) != "explodingPlayerBullet" && this.name != "explodingSquareBulletC" && this.name.Substring(0, this.name.Length - 1) != "piercingPlayerBullet")
            {
                // Plain enemy bullets and "playerBullet" die on any hit. The renamed exploding
                // square C bullet keeps its delayed destroy.
                Destroy(this.gameObject);
            }

            // Particles effects when hitting an obstacle that's not the borders and that the player has not exploded
            if (collision.gameObject.name != "Borders" && !hasExploded && hasToEmitParticles == true)
            {
                // Only the four names below are tinted. Any other bullet keeps the prefab's
                // particle colour.
                ParticleSystem particle = Instantiate(bulletParticles, this.transform.position, Quaternion.Euler(0, 0, 0));
                var main = particle.main;
                Destroy(particle.gameObject, 1);
                if (this.name == "diamondABullet")
                {
                    main.startColor = new ParticleSystem.MinMaxGradient(gameManager.daColor + gameManager.grayColor, gameManager.daColor - gameManager.grayColor);
                }
                if (this.name == "diamondBBullet")
                {
                    main.startColor = new ParticleSystem.MinMaxGradient(gameManager.dbColor + gameManager.grayColor, gameManager.dbColor - gameManager.grayColor);
                }
                if (this.name == "squareBBullet")
                {
                    main.startColor = new ParticleSystem.MinMaxGradient(gameManager.sbColor + gameManager.grayColor, gameManager.sbColor - gameManager.grayColor);
                }
                if (this.name == "playerBullet")
                {
                    main.startColor = new ParticleSystem.MinMaxGradient(gameManager.playerColor + gameManager.grayColor, gameManager.playerColor - gameManager.grayColor);
                }
            }
        }
    }

    private void Start()
    {
        // Requires objects tagged "gameManager" and "player" to exist when the bullet starts.
        gameManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<GameManagerScript>();
        player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerScript>();

        startScale = this.transform.localScale.x;
        // With int arguments, Random.Range returns 0 to 99. A percentage of 25 therefore succeeds
        // on 0 to 24, which is a 25% chance.
        explosiveRandomNumber = Random.Range(0, 100);
        piercingRandomNumber = Random.Range(0, 100);

        if (explosiveRandomNumber < player.explosiveShotPourcentage && piercingRandomNumber < player.piercingShotPourcentage)
        {
            // 500 is above any percentage a roll can pass, so the explosive upgrade wins.
            piercingRandomNumber = 500; // Priority to the explosive bullet. If the 2 pourcentage are reached, it will be an explosive one
        }

        // Different bullet settings depending on the bullet type
        if (this.name == "diamondABullet")
        {
            spriteRenderer.color = gameManager.daColor;
            speed = gameManager.daBulletSpeed;
            range = gameManager.daBulletRange;
        }
        else if (this.name == "diamondBBullet")
        {
            spriteRenderer.color = gameManager.dbColor;
            speed = gameManager.dbBulletSpeed;
            range = gameManager.dbBulletRange;
        }
        else if (this.name == "playerBullet")
        {
            spriteRenderer.color = gameManager.playerColor;
            speed = player.bulletSpeed;
            range = player.bulletRange;
            // Names a player's bullet as a pierce-activated bullet. Doesn't check how much it reaches
            // Enables the pierce effect on it
            if (piercingRandomNumber < player.piercingShotPourcentage)
            {
                // Reset the number of bullets shot from the player
                if (player.piercingBulletNumber < 9)
                {
                    // The counter cycles 1 to 9, then back to 0, so the name suffix stays one
                    // character.
                    player.piercingBulletNumber += 1;
                }
                else
                {
                    player.piercingBulletNumber = 0;
                    // The flag flips on each wrap rather than being set, so its readers must watch
                    // for a change.
                    player.hasToResetPiercing = !player.hasToResetPiercing; // Reset the array to false;
                }
                // Get the info of the number of piercing bullet shot
                name = string.Format("piercingPlayerBullet{0}", player.piercingBulletNumber);
            }
            // Names a player's bullet as a explosive-activated bullet. Doesn't check how much it reaches
            // Enables the explosive effect on it
            if (explosiveRandomNumber < player.explosiveShotPourcentage)
            {
                if (player.explosiveBulletNumber < 9)
                {
                    player.explosiveBulletNumber += 1;
                }
                else
                {
                    player.explosiveBulletNumber = 0;
                    player.hasToResetExplosive = !player.hasToResetExplosive; // Reset the array to false;
                }
                name = string.Format("explodingPlayerBullet{0}", player.explosiveBulletNumber);
            }
        }
        else if (this.name == "squareBBullet")
        {
            spriteRenderer.color = gameManager.sbColor;
            speed = gameManager.sbBulletSpeed;
            range = gameManager.sbBulletRange;
        }
        else if (this.name == "squareCBullet")
        {
            spriteRenderer.color = gameManager.scColor;
            speed = gameManager.scBulletSpeed;
            range = gameManager.scBulletRange;
        }

        // Travel distance is measured from here, after the per-type range has been set.
        firstPosition = this.transform.position;

    }

    // Update is called once per frame
    void Update()
    {
        // These are fixed world bounds, independent of the camera size used elsewhere.
        if (this.transform.position.x < -10 || this.transform.position.x > 50 || this.transform.position.y < -10 || this.transform.position.y > 20)
        {
            // If it's out of the border, destroy the bullet game object
            Destroy(this.gameObject);
        }

    }
    
    // Update at every turn in the game
    void FixedUpdate()
    {
        if (!HasStart)
        {
            // Velocity is set once in the first physics step, after the spawner has assigned
            // direction. Normalising means speed alone sets the magnitude.
            rb.velocity = direction.normalized * speed;
            HasStart = true;
        }
        // Calculate the distance between every position to cehck the bullet traveled
        float traveledDistance = Mathf.Sqrt(Mathf.Pow(transform.position.x - firstPosition.x, 2) + Mathf.Pow(transform.position.y - firstPosition.y, 2));
        if (traveledDistance >= range)
        {
            // Makes the bullet smaller as time passes to simulate air deceleration
            this.transform.localScale -= new Vector3(0.0002f, 0.0002f, 0);
            // Each physics step past range removes 0.0002 of scale. Going from 0.02 to the 0.0005
            // threshold takes about 98 steps.
            light2D.shapeLightFalloffSize -= 0.04f;

            // If the bullet is small, destroy it
            if (this.transform.localScale.x <= 0.0005)
            {
                // Except if it's a square C bullet. It should explode
                if (this.name == "squareCBullet" || this.name == "explodingSquareBulletC")
                {
                    // FixedUpdate keeps running during the 0.1 s destroy delay. Without this guard
                    // the bullet would explode every step.
                    if (!hasExploded)
                    {
                        // At this point the scale is at most 0.0005, so the ratio is large. A
                        // start scale of 0.02 gives about 40 times the radius.
                        explosionArea.radius *= startScale / this.transform.localScale.x;
                        gameManager.Explode(explosionArea, gameManager.scColor + gameManager.grayColor, gameManager.scColor - gameManager.grayColor, 150, 0.05f, explosionParticles, this.transform.position);
                        this.name = "explodingSquareBulletC";
                        soundIndex = 1;
                        Destroy(this.gameObject, 0.1f);
                        hasExploded = true;
                    }
                }
                else
                {
                    // Suppresses the sound in OnDestroy for bullets that simply fade out.
                    hasBeenDestroyedFromOldAge = true;
                    Destroy(this.gameObject);
                }
            }
        }
    }
    void OnDestroy()
    {
        if (soundIndex >= 0 && !hasBeenDestroyedFromOldAge)
        {
            playSound(soundIndex);
        }
    }
    // Sound player
    void playSound(int index)
    {
        // A separate object lets the sound outlive the bullet. It is destroyed after the clip's
        // length, or at once if no clip was set.
        GameObject ob = new GameObject("BulletAudio");
        AudioSource audio = ob.AddComponent<AudioSource>();
        if (audio != null && audioClips != null && index < audioClips.Length)
        {
            audio.clip = audioClips[index];
            audio.Play();
        }
        Destroy(ob, audio.clip != null ? audio.clip.length : 0);
    }
}
