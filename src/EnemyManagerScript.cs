using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Shared spawning and kill helpers called by the individual enemy scripts.
/// </summary>
public class EnemyManagerScript : MonoBehaviour
{
    public GameManagerScript gameManager;
    public ParticleSystem deathParticle;
    public GameObject laser;
    public GameObject bullet;
    public PlayerScript player;
    public ParticleSystem laserParticles;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    // Enemy Functions ===========================================
    #region public void ShootPlayer     // Functions of two ennemies
    // Function when the bullet have to aim the player when this function is called
    public void ShootPlayer(string name, float BulletSpeed, float distanceX, float distanceY, float correctTotalDistance, Transform currentTransform)
    {
        // Creates a bullet for the enemy to shoot at the location of the player
        // Note: It keeps in count the velocity of the player and a chance depending on distance
        float correctedDistanceX = distanceX + player.horizontal * (player.rb.velocity.magnitude / player.speed) * ((correctTotalDistance * 0.35f) - (BulletSpeed * 0.15f) + player.speed * 0.4f);
        // The aim leads the player along their input direction. This is scaled by how close the
        // player is to full speed and by a lead that grows with distance and player speed but
        // shrinks with bullet speed. Distance 10, bullet speed 5 and player speed 5 give 3.5 -
        // 0.75 + 2 = 4.75 units at full speed.
        float correctedDistanceY = distanceY + player.vertical * (player.rb.velocity.magnitude / player.speed) * ((correctTotalDistance * 0.35f) - (BulletSpeed * 0.15f) + player.speed * 0.4f);

        float totalDistance = Mathf.Abs(correctedDistanceX) + Mathf.Abs(correctedDistanceY);
        // The division only rescales. The final normalized call is what makes the vector unit
        // length.
        Vector3 bulletDirection = new Vector3(correctedDistanceX / totalDistance, correctedDistanceY / totalDistance, 0).normalized; // Get normalized vector3 information (x and y) by deviding it by the absolute sum of each value
        // The bullet spawns 0.4 units from the shooter along the aim.
        GameObject bullet1 = Instantiate(bullet, new Vector3(currentTransform.position.x + bulletDirection.x * 0.4f, currentTransform.position.y + bulletDirection.y * 0.4f, 0), bullet.transform.rotation);
        // This name must be set in the same frame, because BulletScript.Start picks colour, speed
        // and range from it.
        bullet1.name = name;
        BulletScript bulletScript1 = bullet1.GetComponent<BulletScript>();
        Transform bulletTransform1 = bullet1.GetComponent<Transform>(); // Get the bullet transform to rotate it
        bulletScript1.direction = bulletDirection; // Keep the direction of the first bullet. Get direction in vector3 coords
        bulletTransform1.rotation = Quaternion.LookRotation(Vector3.forward, bulletScript1.direction); // Rotate the bullet to get the right direction
    }
    #endregion
    #region public void ShootStrait     // Functions of two ennemies
    // Function when the bullet have to shoot strait
    public void ShootStrait(Vector3 straitDirection, string name, Transform currentTransform)
    {
        // Creates a bullet for the enemy to shoot
        // Note: The direction cannot change (ex: if square B is stucked between 2 objects)
        GameObject bullet1 = Instantiate(bullet, new Vector3(currentTransform.position.x + straitDirection.x * 0.4f, currentTransform.position.y + straitDirection.y * 0.4f, 0), bullet.transform.rotation);
        bullet1.name = name;
        BulletScript bulletScript1 = bullet1.GetComponent<BulletScript>();
        Transform bulletTransform1 = bullet1.GetComponent<Transform>(); // Get the bullet transform to rotate it
        // This direction is not normalised here. The bullet normalises it for velocity, but the
        // 0.4 spawn offset above scales with its length.
        bulletScript1.direction = straitDirection; // Keep the direction of the first bullet. Get direction in vector3 coords (already calculated in calling function)
        bulletTransform1.rotation = Quaternion.LookRotation(Vector3.forward, bulletScript1.direction); // Rotate the bullet to get the right direction
    }
    #endregion
    #region public void ShootLaser      // Functions of two ennemies(only)
    // Instantiate laser for the ennemy and show theent particles effect
    // (the particles are rotated by 60* from the player direction)
    public void ShootLaser(Transform laserAimingTranform, Vector3 playerDirection, Transform currentTransform) // Square C && triangle A
    {
        GameObject laserOb = Instantiate(laser, laserAimingTranform.position, laser.transform.rotation);
        Transform laserTransform1 = laserOb.GetComponent<Transform>();
        laserTransform1.rotation = laserAimingTranform.rotation;

        // The particles face the player, then are turned a further 60 degrees around Z.
        ParticleSystem laserParticles1 = Instantiate(laserParticles, currentTransform.position, Quaternion.LookRotation(new Vector3(0, 0, 1), playerDirection) * Quaternion.Euler(0, 0, 60));
        Destroy(laserParticles1.gameObject, 1);
        gameManager.SetParticleOptions(laserParticles1, 30, gameManager.dcColor + gameManager.grayColor, gameManager.dcColor - gameManager.grayColor);
    }
    #endregion
    #region public void DeathParticleEmission
    // Emit particles effect, after the enemy is dead
    public void DeathParticleEmission(Transform currentTransform, Color color)
    {
        ParticleSystem particle = Instantiate(deathParticle, currentTransform.position, Quaternion.Euler(0, 0, 0));
        Destroy(particle.gameObject, 1);
        gameManager.SetParticleOptions(particle, 8, color + gameManager.grayColor, color - gameManager.grayColor);
    }
    #endregion
    #region public void KillEnemy   // function to call when an enemy need to be killed
    // Killing an enemy process
    public void KillEnemy(float scoreValue, GameObject Coins, Transform transform, Color particleColor, GameObject enemy)
    {
        // Add score and coins amount
        player.score += scoreValue;
        gameManager.score += scoreValue;
        // This yields one coin per started 5 points. A score of 12 gives 3 coins, 10 gives 2, and
        // 0 gives none.
        for (int i = 0; i < scoreValue / 5f; i++)
        {
            Instantiate(Coins, transform.position, Quaternion.Euler(0, 0, 0));
        }
        DeathParticleEmission(transform, particleColor); // Emit particle depending on the color sent
        // Destroy is deferred to the end of the frame, so the enemy still exists for the rest of
        // this call.
        Destroy(enemy); // Destroy the game object

        // Regeneration process
        if (player.health < player.maxHealth)
        {
            // Healing scales with score. Score 20 and regeneration 1 heal 0.5, and the result is
            // then clamped to maxHealth.
            player.health += scoreValue * player.regeneration * 0.025f;
        }
        if (player.health >= player.maxHealth)
        {
            player.health = player.maxHealth;
        }
    }
}
#endregion
