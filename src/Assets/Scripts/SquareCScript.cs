/*
 * A spinning square enemy that chases the player and fires its four-way burst one direction at a
 * time, in a random order, with short gaps between shots. Start copies its stats from the game
 * manager and randomizes its scale and speed. Update moves the timers, fires, checks for death and
 * detects changes in the player's reset flags. The trigger handler relies on those flags to clear
 * its received-bullet lists. Shuffle orders the delays, and Invoke calls the four shoot methods by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquareCScript : MonoBehaviour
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

    float meleeTimer;

    float scoreValue;

    float distanceTimer;

    float rotationZ;

    public List<float> allDelays;

    public Vector3 direction;

    public GameObject Coins;

    public SpriteRenderer spriteRenderer;

    public GameManagerScript gameManager;

    public EnemyManagerScript enemyManagerScript;

    public enemySpawnManager enemySpawnManager;

    public PlayerScript player;

    public Rigidbody2D rb;

    /// <summary>
    /// Remembers which piercing bullets have already hit, up to 10 names, so each recorded bullet
    /// damages only once.
    /// </summary>
    public List<string> piercingBulletReceivedList;

    public List<string> explosiveBulletReceivedList;

    bool previoushastoResetPiercing;

    bool hasToResetPiercing = false;

    bool previoushastoResetExplosive;

    bool hasToResetExplosive = false;

    /// <summary>
    /// Contact damage repeats at most once per meleeCouldown seconds while touching a living
    /// player.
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

        // The list is cleared on the next trigger after Update detects that the player's flag
        // toggled.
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

        // With rngProportionality 0.2, the scale lies in 0.9 to 1.1, and the speed lies within 0.2
        // units of scSpeed.
        scaleMultiplier = Random.Range(1f - gameManager.rngProportionality / 2, 1f + gameManager.rngProportionality / 2);

        speed = Random.Range(gameManager.scSpeed - gameManager.rngProportionality, gameManager.scSpeed + gameManager.rngProportionality);

        health = gameManager.scMaxHealth;

        meleeDamage = gameManager.scMeleeDamage;

        meleeCouldown = gameManager.scMeleeCouldown;

        distanceCouldown = gameManager.scDistanceCouldown;

        scoreValue = gameManager.scScoreValue;

        transform.localScale = new Vector3(gameManager.scSize * scaleMultiplier, gameManager.scSize * scaleMultiplier, 1);
    }

    // Update is called once per frame
    void Update()
    {
        meleeTimer += Time.deltaTime;
        distanceTimer += Time.deltaTime;

        distanceX = player.transform.position.x - transform.position.x;
        distanceY = player.transform.position.y - transform.position.y;

        totalDistance = Mathf.Sqrt(Mathf.Pow(distanceX, 2) + Mathf.Pow(distanceY, 2));

        // Spins 100 degrees per second; each shoot method reads the rotation at the moment it
        // runs.
        rotationZ += 100 * Time.deltaTime;

        direction = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);

        transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, rotationZ);

        if (distanceTimer > distanceCouldown)
        {
            distanceTimer = 0;

            // A fresh list each burst, holding four delays 0.07 s apart. Shuffling it decides
            // which direction fires first, so the burst order varies.
            allDelays = new List<float> { 0, 0.07f, 0.14f, 0.21f };
            Shuffle(allDelays);

            // The strings must match the method names exactly. Because each call happens later,
            // the shots leave at slightly different angles: a 0.07 s gap is 7 degrees of spin.
            Invoke("shootUp", allDelays[0]);
            Invoke("shootRight", allDelays[1]);
            Invoke("shootDown", allDelays[2]);
            Invoke("shootLeft", allDelays[3]);
        }

        // KillEnemy receives the score, coin prefab and this enemy's color.
        if (health <= 0)
        {
            enemyManagerScript.KillEnemy(scoreValue, Coins, transform, gameManager.scColor, gameObject);
        }

        // Fires on any toggle of the player's flag, whichever way it flips.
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

    /// <summary>
    /// Fires along the local up axis, so the shot turns with the spin.
    /// </summary>
    void shootUp()
    {
        enemyManagerScript.ShootStrait(transform.rotation * Vector3.up, "squareCBullet", transform);
    }
    void shootRight()
    {
        enemyManagerScript.ShootStrait(transform.rotation * Vector3.right, "squareCBullet", transform);
    }
    void shootDown()
    {
        enemyManagerScript.ShootStrait(transform.rotation * Vector3.down, "squareCBullet", transform);
    }
    void shootLeft()
    {
        enemyManagerScript.ShootStrait(transform.rotation * Vector3.left, "squareCBullet", transform);
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: walking n down from the end, it swaps each slot with a random
    /// one at or before it. Lists of 0 or 1 items are left unchanged.
    /// </summary>
    public void Shuffle(List<float> list)
    {
        int n = list.Count;

        while (n > 1)
        {
            n--;
            // The integer Random.Range excludes its maximum, so k runs from 0 to n. For four
            // items, n takes the values 3, 2 and 1.
            int k = Random.Range(0, n + 1);
            float value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
