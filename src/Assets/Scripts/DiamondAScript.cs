/*
 * A ranged enemy that enters the play area, then holds a band of distance from the player, fires
 * at intervals and deals melee damage on contact. Start finds the player and the managers by tag
 * and copies this type's stats from the game manager, with small random spreads in speed and size.
 * Each Update advances the timers and measures the vector to the player. It then lets distanceMove
 * choose a direction, which FixedUpdate turns into velocity, and fires once the shot cooldown has
 * passed. Trigger events lower health on bullet hits, and KillEnemy is called on any frame where
 * health is at or below zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondAScript : MonoBehaviour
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
    float scaleMultiplier;
    float meleeTimer;
    float scoreValue;
    float distanceTimer;
    public Vector3 direction;

    public GameObject Coins;

    public SpriteRenderer spriteRenderer;
    public GameManagerScript gameManager;
    public EnemyManagerScript enemyManagerScript;
    public enemySpawnManager enemySpawnManager;
    public PlayerScript player;
    public Rigidbody2D rb;

    /// <summary>
    /// Stays false until the enemy is first found inside the 8.4 by 4.4 bounds checked in
    /// distanceMove; before that it only heads straight at the player.
    /// </summary>
    bool hasPassedTheBorders;
    
    /// <summary>
    /// Names of piercing bullets already counted, so the same bullet object entering again does no
    /// second damage; at most 10 names are stored.
    /// </summary>
    public List<string> piercingBulletReceivedList;
    public List<string> explosiveBulletReceivedList;

    /// <summary>
    /// Player flag values seen on the last frame; Update compares against them, so any flip of the
    /// player's flag, either way, requests a reset.
    /// </summary>
    bool previoushastoResetPiercing;
    bool hasToResetPiercing; 

    bool previoushastoResetExplosive;
    bool hasToResetExplosive;

    /// <summary>
    /// Called every physics step while touching; the timer limits melee hits to one per
    /// meleeCouldown seconds, e.g. a cooldown of 1 allows at most one hit a second during constant
    /// contact.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Player" && meleeTimer > meleeCouldown && player.dead == false)
        {
            player.health -= meleeDamage;
            meleeTimer = 0;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.name == "playerBullet")
        {
            health -= player.bulletDamage;
        }




        // The clear requested by Update happens here, just before the next hit is checked, so the
        // list is emptied lazily.
        if(hasToResetPiercing)
        {
            piercingBulletReceivedList.Clear();
            hasToResetPiercing = false;
        }
        // The bullet name's last character is dropped before comparing with the base name, while
        // the full name goes into the list, so each differently named bullet counts once.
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


    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerScript>();
        gameManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<GameManagerScript>();
        enemySpawnManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<enemySpawnManager>();
        enemyManagerScript = GameObject.FindGameObjectWithTag("enemyManager").GetComponent<EnemyManagerScript>();

        scaleMultiplier = Random.Range(0.9f, 1.1f);
        // Speed varies by up to 0.33 around the configured value, e.g. 3 gives 2.67 to 3.33.
        speed = Random.Range(gameManager.daSpeed - 0.33f, gameManager.daSpeed + 0.33f);
        health = gameManager.daMaxHealth;
        meleeDamage = gameManager.daMeleeDamage;
        meleeCouldown = gameManager.daMeleeCouldown;
        distanceCouldown = gameManager.daDistanceCouldown;
        distanceFromPlayer = gameManager.daDistanceFromPlayer;
        scoreValue = gameManager.daScoreValue;


        transform.localScale = new Vector3(gameManager.daSize * scaleMultiplier, gameManager.daSize * scaleMultiplier, 1);

    }

    void Update()
    {
        meleeTimer += Time.deltaTime;
        distanceTimer += Time.deltaTime;

        // Components point from this enemy toward the player and feed both movement and the shot.
        distanceX = player.transform.position.x - transform.position.x;
        distanceY = player.transform.position.y - transform.position.y;
        totalDistance = Mathf.Sqrt(Mathf.Pow(distanceX, 2) + Mathf.Pow(distanceY, 2));

        //distanceMove
        distanceMove(distanceFromPlayer);
        if (distanceTimer > distanceCouldown)
        {
            enemyManagerScript.ShootPlayer("diamondABullet", gameManager.daBulletSpeed,distanceX,distanceY,totalDistance, transform);
            distanceTimer = 0;
        }

        if (health <= 0)
        {
            enemyManagerScript.KillEnemy(scoreValue, Coins, transform, gameManager.daColor, gameObject);
        }

        // Reacting to a change rather than to the value lets the player toggle its flag and have
        // each enemy notice it exactly once.
        if (player.hasToResetPiercing != previoushastoResetPiercing)
        {
            hasToResetPiercing = true;
        }
        previoushastoResetPiercing = player.hasToResetPiercing;

        if (player.hasToResetExplosive != previoushastoResetExplosive)
        {
            hasToResetExplosive = true;
        }
        previoushastoResetExplosive = player.hasToResetExplosive;
    }


    private void FixedUpdate()
    {
        // Normalizing makes speed the real magnitude; a zero direction stays zero, so the enemy
        // stops.
        rb.velocity = direction.normalized * speed;
    }

    /// <summary>
    /// The band runs from range+0.3 to range+0.4: with range 3 it approaches beyond 3.4, backs away
    /// below 3.3 and stops in between, giving it a place to rest.
    /// </summary>
    public void distanceMove(float range)
    {
        //if the enemy spawn outside the camera
        if (!hasPassedTheBorders)
        {
            // While outside these bounds it moves only toward the player and returns before the
            // band check, so it cannot back away while still entering.
            if (Mathf.Abs(transform.position.x) > 8.4f || Mathf.Abs(transform.position.y) > 4.4f)
            {
                direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);
                return;
            }
        }

        if (totalDistance > range + 0.4f)
        {
            //move closer
            hasPassedTheBorders = true;
            // Layer 0 is Unity's Default layer; it is set in both moving branches but not when
            // standing still.
            gameObject.layer = 0;
            direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);
        }
        else if (totalDistance < range + 0.3f)
        {
            //move further
            hasPassedTheBorders = true;
            gameObject.layer = 0;
            direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0) * -1;
        }
        else
        {
            //stay the same
            hasPassedTheBorders = true;
            direction = Vector3.zero;
        }
    }
}
