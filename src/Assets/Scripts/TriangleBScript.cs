/*
 * A triangle enemy that faces and chases the player, then arms itself once close and explodes
 * after a fuse. It also takes bullet damage and deals contact damage. Start sets its speed
 * relative to the player's speed and the difficulty level. Update arms the fuse, speeds up the
 * warning flash in three steps, triggers the explosion and its sound, and schedules its own
 * removal. The trigger handler and Update share the bullet lists and reset flags, as in the other
 * enemies.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriangleBScript : MonoBehaviour
{
    public float health;

    public float speed;

    public float meleeDamage;

    public float meleeCouldown;

    public float distanceCouldown;

    public float explosionCouldown;

    float distanceX;

    float distanceY;

    float totalDistance;

    float scaleMultiplier;

    float meleeTimer;

    float scoreValue;

    float explosionTimer;

    float explosionResistanceTimer;

    public Vector3 direction;

    public GameObject Coins;

    public CircleCollider2D triangleBExplosionArea;

    public SpriteRenderer spriteRenderer;

    public GameManagerScript gameManager;

    public EnemyManagerScript enemyManagerScript;

    public enemySpawnManager enemySpawnManager;

    public PlayerScript player;

    public Rigidbody2D rb;

    public ParticleSystem explosionParticles;

    public Animator flashAnimator;

    /// <summary>
    /// One-shot markers for the three flash speed-ups, so each doubling happens once.
    /// </summary>
    bool firstExplodingStep;

    bool secondExplodingStep;

    bool thirdExplodingStep;

    /// <summary>
    /// Latches the fuse on, so it keeps running after the player moves away again.
    /// </summary>
    bool hasBeenTriggered;

    public AudioClip[] audioClips;
    /// <summary>
    /// Index into audioClips of the explosion sound; -1 means no sound.
    /// </summary>
    int soundIndex = -1;

    public List<string> piercingBulletReceivedList;

    public List<string> explosiveBulletReceivedList;

    bool previoushastoResetPiercing;

    bool hasToResetPiercing = false;

    bool previoushastoResetExplosive;

    bool hasToResetExplosive = false;

    /// <summary>
    /// Contact damage at most once per meleeCouldown seconds, only while the player lives.
    /// </summary>
    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Player")
        {
            if (meleeTimer > meleeCouldown && player.dead == false)
            {
                player.health -= meleeDamage;
                meleeTimer = 0;
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "playerBullet")
        {
            health -= player.bulletDamage;
        }

        // Lists are cleared on the first trigger after Update sees the player's flag toggle.
        if (hasToResetPiercing)
        {
            piercingBulletReceivedList.Clear();
            hasToResetPiercing = false;
        }

        if (collision.gameObject.name.Substring(0, collision.gameObject.name.Length - 1) == "piercingPlayerBullet" && !piercingBulletReceivedList.Contains(collision.gameObject.name))
        {
            health -= player.bulletDamage;

            if (piercingBulletReceivedList.Count < 10)
            {
                piercingBulletReceivedList.Add(collision.gameObject.name);
            }
        }

        if (hasToResetExplosive)
        {
            explosiveBulletReceivedList.Clear();
            hasToResetExplosive = false;
        }

        if (collision.gameObject.name.Substring(0, collision.gameObject.name.Length - 1) == "explodingPlayerBullet" && !explosiveBulletReceivedList.Contains(collision.gameObject.name))
        {
            health -= player.bulletDamage;

            if (explosiveBulletReceivedList.Count < 10)
            {
                explosiveBulletReceivedList.Add(collision.gameObject.name);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerScript>();

        gameManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<GameManagerScript>();

        enemySpawnManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<enemySpawnManager>();

        enemyManagerScript = GameObject.FindGameObjectWithTag("enemyManager").GetComponent<EnemyManagerScript>();

        scaleMultiplier = Random.Range(1f - gameManager.rngProportionality / 2, 1f + gameManager.rngProportionality / 2);

        // The speed follows the player's speed instead of a random range. At the middle difficulty
        // it is 0.85 of the player's speed; two levels above the middle it is 1.05.
        speed = player.speed * (0.85f + ((gameManager.difficultyLevel - gameManager.middleDifficultyLevel) * 0.10f));

        health = gameManager.tbMaxHealth;

        meleeDamage = gameManager.tbMeleeDamage;

        meleeCouldown = gameManager.tbMeleeCouldown;

        explosionCouldown = gameManager.tbExplosionCouldown;

        scoreValue = gameManager.tbScoreValue;

        transform.localScale = new Vector3(gameManager.tbSize * scaleMultiplier, gameManager.tbSize * scaleMultiplier, 1);
    }

    // Update is called once per frame
    void Update()
    {
        meleeTimer += Time.deltaTime;

        distanceX = player.transform.position.x - transform.position.x;
        distanceY = player.transform.position.y - transform.position.y;

        totalDistance = Mathf.Sqrt(Mathf.Pow(distanceX, 2) + Mathf.Pow(distanceY, 2));

        direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);

        transform.rotation = Quaternion.LookRotation(Vector3.forward, direction);

        // Arms once the player is within 5 units. From then on the fuse counts up every frame.
        if (totalDistance < 5 || hasBeenTriggered)
        {
            flashAnimator.enabled = true;
            explosionTimer += Time.deltaTime;
            hasBeenTriggered = true;
        }

        // When the fuse passes the cooldown, it calls Explode with lighter and darker shades of
        // this enemy's color.
        if (explosionTimer > explosionCouldown)
        {
            gameManager.Explode(triangleBExplosionArea, gameManager.tbColor + gameManager.grayColor, gameManager.tbColor - gameManager.grayColor, 300f, 0.065f, explosionParticles, transform.position);

            // The sound plays on a new object that removes itself after the clip's length. This
            // lets the sound outlive this enemy, which is destroyed 0.1 s later.
            soundIndex = 0;
            if (soundIndex >= 0)
            {
                // Creates a separate audio object
                GameObject tempAudio = new GameObject("TriangleBAudio");
                AudioSource tempAudioSource = tempAudio.AddComponent<AudioSource>();

                if (tempAudioSource != null && audioClips != null && soundIndex < audioClips.Length)
                {
                    tempAudioSource.clip = audioClips[soundIndex];
                    tempAudioSource.Play();
                }

                // Destroyed once the clip has played
                Destroy(tempAudio, tempAudioSource.clip != null ? tempAudioSource.clip.length : 0);
            }

            // Removal is delayed 0.1 s, so the renaming and the timer reset below happen while the
            // object still exists.
            Destroy(gameObject, .1f);
            name = "explodingTriangleB";
            
            // Resetting the fuse stops Explode from running again before the delayed Destroy,
            // provided explosionCouldown is above 0.1 s.
            explosionTimer = 0;
        }

        // The flash doubles at 50%, 75% and 90% of the fuse, reaching 8 times its speed. With a 2
        // s fuse, the doublings fall at 1.0, 1.5 and 1.8 s.
        if(explosionTimer > explosionCouldown * 0.5 && !firstExplodingStep)
        {
            flashAnimator.speed *= 2;
            firstExplodingStep = true;
        }

        if (explosionTimer > explosionCouldown * 0.75 && !secondExplodingStep)
        {
            flashAnimator.speed *= 2;
            secondExplodingStep = true;
        }

        if (explosionTimer > explosionCouldown * 0.9f && !thirdExplodingStep)
        {
            flashAnimator.speed *= 2;
            thirdExplodingStep = true;
        }

        // Health can reach zero independently of the fuse, so death by bullets is checked
        // separately.
        if (health <= 0)
        {
            enemyManagerScript.KillEnemy(scoreValue, Coins, transform, gameManager.tbColor, gameObject);
        }

        // A toggle of the player's flag, in either direction, arms the list clear in
        // OnTriggerEnter2D.
        if (player.hasToResetPiercing == !previoushastoResetPiercing)
        {
            hasToResetPiercing = true;
        }
        previoushastoResetPiercing = player.hasToResetPiercing;

        if (player.hasToResetExplosive == !previoushastoResetExplosive)
        {
            hasToResetExplosive = true;
        }
        previoushastoResetExplosive = player.hasToResetExplosive;
    }

    private void FixedUpdate()
    {
        rb.velocity = direction.normalized * speed;
    }
}
