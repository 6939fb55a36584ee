/*
 * A ranged enemy that holds a set distance from the player, hurts it on contact and fires a laser
 * on a cooldown through an aiming object it owns. Start reads stats from the game manager and
 * spawns the aiming object away from the play area. Each Update computes the offset to the player
 * and moves through distanceMove. It also turns the aimer toward where the player is heading and,
 * once the cooldown passes, marks the aimer as shot and asks the enemy manager to fire. Death is
 * reported to the enemy manager and destroys the aimer as well.
 */
using UnityEngine;

public class DiamondCScript : MonoBehaviour
{
    public float health;
    public float speed;
    public float meleeDamage;
    public float meleeCouldown;
    public float distanceCouldown;
    public float distanceFromPlayer;
    float explosionResistanceTimer;
    float distanceX;
    float distanceY;
    float totalDistance;
    /// <summary>
    /// Unit vector straight at the player, passed as the laser direction; the aimer instead leads
    /// the target.
    /// </summary>
    Vector3 playerDirection;
    float scaleMultiplier;
    [HideInInspector] public Vector3 direction;
    float meleeTimer;
    float scoreValue;
    float distanceTimer;


    // References
    [SerializeField] public GameObject laser;
    [SerializeField] public GameObject laserAiming;
    /// <summary>
    /// The aimer this enemy owns, created in Start and destroyed when health reaches zero.
    /// </summary>
    GameObject laserAimingInstance;
    Transform laserAimingTranform;
    [SerializeField] public GameObject Coins;
    [SerializeField] public SpriteRenderer spriteRenderer;
    public GameManagerScript gameManager;
    public EnemyManagerScript enemyManagerScript;
    public enemySpawnManager enemySpawnManager;
    public PlayerScript player;
    [SerializeField] public Rigidbody2D rb;

    public System.Collections.Generic.List<string> piercingBulletReceivedList;
    public System.Collections.Generic.List<string> explosiveBulletReceivedList;
    bool previoushastoResetPiercing;
    bool hasToResetPiercing;
    bool previoushastoResetExplosive;
    bool hasToResetExplosive;

    /// <summary>
    /// Stays false while the enemy comes in from beyond the edge coordinates; once set it is never
    /// cleared.
    /// </summary>
    bool hasPassedTheBorders;

    /// <summary>
    /// Damage is limited by meleeTimer, so constant contact hurts the player once per
    /// meleeCouldown, and only while the player is alive.
    /// </summary>
    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Player")
        {
            if (meleeTimer > meleeCouldown)
            {
                if (!player.dead)
                {
                    player.health -= meleeDamage;
                    meleeTimer = 0;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "playerBullet")
        {
            health -= player.bulletDamage;
        }

        // Cleared before the lookups below, on the first trigger entry after Update saw the
        // player's flag change.
        if (hasToResetPiercing)
        {
            piercingBulletReceivedList.Clear();
            hasToResetPiercing = false;
        }
        // The last name character is dropped for matching, e.g. "piercingPlayerBullet7", but the
        // full name is what gets stored, at most 10 of them.
        if (collision.gameObject.name.Substring(0, collision.gameObject.name.Length - 1) == "piercingPlayerBullet")
        {
            if (!piercingBulletReceivedList.Contains(collision.gameObject.name))
            {
                health -= player.bulletDamage;
                if (piercingBulletReceivedList.Count < 10)
                {
                    piercingBulletReceivedList.Add(collision.gameObject.name);
                }
            }
        }

        if (hasToResetExplosive)
        {
            explosiveBulletReceivedList.Clear();
            hasToResetExplosive = false;
        }
        if (collision.gameObject.name.Substring(0, collision.gameObject.name.Length - 1) == "explodingPlayerBullet")
        {

            if (!explosiveBulletReceivedList.Contains(collision.gameObject.name))
            {
                health -= player.bulletDamage;
                if (explosiveBulletReceivedList.Count < 10)
                {
                    explosiveBulletReceivedList.Add(collision.gameObject.name);
                }
            }
        }
    }

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerScript>();
        gameManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<GameManagerScript>();
        enemySpawnManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<enemySpawnManager>();
        enemyManagerScript = GameObject.FindGameObjectWithTag("enemyManager").GetComponent<EnemyManagerScript>();

        // Scale varies by half the proportionality each way and speed by the full amount, e.g. 0.2
        // gives scale 0.9 to 1.1 and dcSpeed 3 gives 2.8 to 3.2.
        scaleMultiplier = Random.Range(1 - gameManager.rngProportionality/2, 1 + gameManager.rngProportionality/2);
        speed = Random.Range(gameManager.dcSpeed - gameManager.rngProportionality, gameManager.dcSpeed + gameManager.rngProportionality);
        health = gameManager.dcMaxHealth;
        meleeDamage = gameManager.dcMeleeDamage;
        meleeCouldown = gameManager.dcMeleeCouldown;
        distanceCouldown = gameManager.dcDistanceCouldown;
        distanceFromPlayer = gameManager.dcDistanceFromPlayer;
        scoreValue = gameManager.dcScoreValue;

        transform.localScale = new Vector3(gameManager.dcSize * scaleMultiplier, gameManager.dcSize * scaleMultiplier, 1);

        // Spawned at (-20, -20), away from the play area; Update moves it onto the enemy each
        // frame from then on.
        laserAimingInstance = Instantiate(laserAiming, new Vector2(-20, -20), transform.rotation);
        laserAimingTranform = laserAimingInstance.GetComponent<Transform>();
    }

    void Update()
    {
        meleeTimer += Time.deltaTime;
        distanceTimer += Time.deltaTime;

        distanceX = player.transform.position.x - transform.position.x;
        distanceY = player.transform.position.y - transform.position.y;

        totalDistance = Mathf.Sqrt(Mathf.Pow(distanceX, 2) + Mathf.Pow(distanceY, 2));

        // Kept for the laser shot below; distanceMove builds its own unit vector from the same
        // offset.
        playerDirection = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);

        distanceMove(distanceFromPlayer);



        // Leads the target by the input axis times the fraction of top speed the player is moving
        // at, times 0.7 of top speed, which reduces to axis × current speed × 0.7. At full speed 5
        // with horizontal 1, the aim point moves 3.5 units ahead on x.
        float leadX = distanceX + (player.horizontal * (player.rb.velocity.magnitude/player.speed)) * (player.speed * 0.7f);
        float leadY = distanceY + (player.vertical * (player.rb.velocity.magnitude/player.speed)) * (player.speed * 0.7f);
        float leadSum = Mathf.Abs(leadX) + Mathf.Abs(leadY);
        // Dividing by the sum of absolute values keeps the signs and ratio, so after normalizing
        // this is the unit vector toward the lead point.
        Vector3 projectileDirection = new Vector3(leadX/leadSum, leadY/leadSum, 0).normalized;

        // Sets the rotation of the projectile direction
        laserAimingTranform.rotation = Quaternion.Lerp(laserAimingInstance.transform.rotation, Quaternion.LookRotation(Vector3.forward, projectileDirection), Time.deltaTime * 10f);
        // The rotation eases toward the lead direction by deltaTime × 10 per frame, about 0.17 at
        // 60 fps, while the position snaps to the enemy's each frame.
        laserAimingTranform.position = new Vector3(transform.position.x, transform.position.y, 0);

        // The aimer is marked as shot before firing. ShootLaser gets both the eased aimer
        // transform and the direct playerDirection. The timer then restarts and clip 0 plays.
        if (distanceTimer > distanceCouldown)
        {
            laserAimingInstance.GetComponent<laserAimingScript>().hasShot = true;
            enemyManagerScript.ShootLaser(laserAimingTranform, playerDirection, transform);
            distanceTimer = 0;
            PlaySound(0);
        }

        // Runs every frame while health is at or below zero; the aimer is destroyed here because
        // it was instantiated without a parent and would not go with the enemy.
        if (health <= 0)
        {
            enemyManagerScript.KillEnemy(scoreValue, Coins, transform, gameManager.dcColor, gameObject);
            Destroy(laserAimingInstance);
        }


        //New bullet system
        if (player.hasToResetPiercing == !previoushastoResetPiercing)
        {
            // True exactly when the player's flag flipped since last frame, in either direction.
            hasToResetPiercing = true;
        }
        previoushastoResetPiercing = player.hasToResetPiercing;

        if (player.hasToResetExplosive == !previoushastoResetExplosive)
        {
            hasToResetExplosive = true;
        }
        previoushastoResetExplosive = player.hasToResetExplosive;
    }

    void FixedUpdate()
    {
        // Overwritten each physics step, so a zero direction from the halt branch stops the body
        // at once.
        rb.velocity = direction.normalized * speed;
    }

    /// <summary>
    /// Same 0.1-unit dead band as elsewhere: for range 4 it approaches beyond 4.4, retreats below
    /// 4.3 and halts between. The edge branch applies only until the first time one of the other
    /// branches runs.
    /// </summary>
    public void distanceMove(float range)
    {
        if (hasPassedTheBorders == false && (Mathf.Abs(transform.position.x) > 8.4f || Mathf.Abs(transform.position.y) > 4.4f))
        {
            direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);
        }
        else if (totalDistance > range + 0.4f)
        {
            hasPassedTheBorders = true;

            gameObject.layer = 0;

            direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);
        }
        else if (totalDistance < range + 0.3f)
        {
            hasPassedTheBorders = true;

            gameObject.layer = 0;

            direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0) * -1;
        }
        else
        {
            hasPassedTheBorders = true;

            direction = Vector3.zero;
        }
    }

    //Audio
    public AudioClip[] audioClips;
    public AudioSource audioSource;
    /// <summary>
    /// Does nothing when the source or the clip array is unassigned or the index is past the end;
    /// otherwise it swaps the source's clip, which cuts off any sound still playing on that source.
    /// </summary>
    void PlaySound(int soundIndex)
    {
        if (audioSource != null && audioClips != null && soundIndex < audioClips.Length)
        {
            audioSource.clip = audioClips[soundIndex];
            audioSource.Play();
        }
    }
}
