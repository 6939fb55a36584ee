/*
 * A melee enemy that chases the player in a straight line, turns to face it, hurts it on contact
 * with a cooldown and loses health to player bullets. Start reads stats from the game manager,
 * randomizing both size and speed. Update recomputes the chase direction, handles death and
 * watches the player's reset flags. FixedUpdate applies the direction as velocity. Piercing and
 * exploding bullets are counted once each through name lists that are cleared on the trigger entry
 * after a flag change.
 */
using UnityEngine;

public class SquareAScript : MonoBehaviour
{
    public float health;
    public float speed;
    public float meleeDamage;
    public float meleeCouldown;
    public float distanceCouldown;
    float explosionResistanceTimer;
    float distanceX;
    float distanceY;
    float totalDistance;
    float scaleMultiplier;
    /// <summary>
    /// Unit vector toward the player, set every Update and read by FixedUpdate.
    /// </summary>
    [HideInInspector] public Vector3 direction;
    /// <summary>
    /// Reset only when a melee hit lands, so it gates damage while contact continues.
    /// </summary>
    float meleeTimer;
    float scoreValue;


    // References
    [SerializeField] public GameObject Coins;
    [SerializeField] public SpriteRenderer spriteRenderer;
    public GameManagerScript gameManager;
    public EnemyManagerScript enemyManagerScript;
    public enemySpawnManager enemySpawnManager;
    public PlayerScript player;
    [SerializeField] public Rigidbody2D rb;

    /// <summary>
    /// Each list stores up to 10 bullet names; a stored bullet cannot damage again until a reset
    /// clears the list.
    /// </summary>
    public System.Collections.Generic.List<string> piercingBulletReceivedList;
    public System.Collections.Generic.List<string> explosiveBulletReceivedList;
    bool previoushastoResetPiercing;
    bool hasToResetPiercing;
    bool previoushastoResetExplosive;
    bool hasToResetExplosive;

    /// <summary>
    /// Fires each physics step while touching; damage needs meleeTimer above meleeCouldown and the
    /// player alive, and then restarts the timer.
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
        // Plain bullets are matched by the exact name and not tracked, so each entry costs
        // bulletDamage.
        if (collision.gameObject.name == "playerBullet")
        {
            health -= player.bulletDamage;
        }

        // Clearing here, before the lookup, lets previously recorded bullets deal damage again
        // after the player signals a reset.
        if (hasToResetPiercing)
        {
            piercingBulletReceivedList.Clear();
            hasToResetPiercing = false;
        }
        // The final character of the name is stripped for the comparison, e.g.
        // "piercingPlayerBullet2" matches.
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

        // Size varies by half the proportionality each way and speed by the full amount, e.g. 0.2
        // gives scale 0.9 to 1.1 and saSpeed 4 gives 3.8 to 4.2.
        scaleMultiplier = Random.Range(1 - gameManager.rngProportionality/2, 1 + gameManager.rngProportionality/2);
        speed = Random.Range(gameManager.saSpeed - gameManager.rngProportionality, gameManager.saSpeed + gameManager.rngProportionality);
        health = gameManager.saMaxHealth;
        meleeDamage = gameManager.saMeleeDamage;
        meleeCouldown = gameManager.saMeleeCouldown;
        scoreValue = gameManager.saScoreValue;

        transform.localScale = new Vector3(gameManager.saSize * scaleMultiplier, gameManager.saSize * scaleMultiplier, 1);
    }

    void Update()
    {
        meleeTimer += Time.deltaTime;

        distanceX = player.transform.position.x - transform.position.x;
        distanceY = player.transform.position.y - transform.position.y;

        totalDistance = Mathf.Sqrt(Mathf.Pow(distanceX, 2) + Mathf.Pow(distanceY, 2));

        // Offset divided by its length; the same vector sets the facing just below.
        direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);

        //Sprite rotation
        transform.rotation = Quaternion.LookRotation(Vector3.forward, direction);

        // Checked every frame; the enemy manager gets score, coins, position and the colour field.
        if (health <= 0)
        {
            enemyManagerScript.KillEnemy(scoreValue, Coins, transform, gameManager.saColor, gameObject);
        }


        //New bullet system
        if (player.hasToResetPiercing == !previoushastoResetPiercing)
        {
            // Set when the player's flag differs from last frame's value in either direction.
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
        // Velocity is overwritten every physics step, so the speed stays fixed along the current
        // direction.
        rb.velocity = direction.normalized * speed;
    }
}
