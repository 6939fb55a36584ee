/*
 * Spawns nine enemy types at random points outside the camera, each type running on its own timer
 * and interval. When canUpdate is set, which UpdateEnemySpawn does after clearing every per-type
 * flag, the next Update works out the interval multiplier from player level and difficulty. It
 * then rebuilds which types may spawn and the list of type codes that boosts draw from. Every
 * frame all timers grow, and while the enemy count is below the cap each due and allowed type is
 * instantiated. From level 3 on, when few enemies remain, a boost makes several randomly chosen
 * types due at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class enemySpawnManager : MonoBehaviour
{
    public GameManagerScript gameManager;
    public PlayerScript player;
    public playerUpgradesScript playerUpgrades;

    /// <summary>
    /// Starts true so the first Update builds the spawn table; cleared at the start of the rebuild
    /// so it runs once per request.
    /// </summary>
    public bool canUpdate = true;

    Vector2 randomMobPosition;

    public GameObject enemy;
    public float maxEnemyCount;
    /// <summary>
    /// How many type picks one boost makes, and the enemy count at or below which a boost may fire.
    /// </summary>
    public float enemyToSpawnWhenBoost, enemyCountThatTriggerBoost;

    int randomNumber;
    /// <summary>
    /// Index of the previous random pick, shared by RandomMob and the boost loop so two picks in a
    /// row never use the same index; -500 matches no index.
    /// </summary>
    int lastRandomNumber = -500;

    public float spawnRateMultiplier = 1;
    /// <summary>
    /// Interval multipliers indexed by player level; the last entry is rewritten at every rebuild
    /// and serves every level past the end of the list.
    /// </summary>
    public List<float> spawnRateMultipliersList = new List<float> { 0 };
    public float spawnRateMultiplierAfterMaxLevel, spawnRateAfterMaxLevel;
    bool hasReachedMaxLevel;

    /// <summary>
    /// Two-letter type codes a boost chooses from; replaced at each rebuild and then edited by
    /// RandomMob.
    /// </summary>
    public List<string> enemiesToSpawnList = new List<string> { "" };

    public GameObject TriangleA;
    public GameObject TriangleB;
    public GameObject TriangleC;
    public GameObject SquareA;
    public GameObject SquareB;
    public GameObject SquareC;
    public GameObject DiamondA;
    public GameObject DiamondB;
    public GameObject DiamondC;

    public bool taAbsoluteCanSpawn; //The enemy can only spawn under this condition
    public bool saAbsoluteCanSpawn;
    public bool daAbsoluteCanSpawn;
    public bool tbAbsoluteCanSpawn;
    public bool sbAbsoluteCanSpawn;
    public bool dbAbsoluteCanSpawn;
    public bool tcAbsoluteCanSpawn;
    public bool scAbsoluteCanSpawn;
    public bool dcAbsoluteCanSpawn;

    public bool taCanSpawn;
    public bool saCanSpawn;
    public bool daCanSpawn;
    public bool tbCanSpawn;
    public bool sbCanSpawn;
    public bool dbCanSpawn;
    public bool tcCanSpawn;
    public bool scCanSpawn;
    public bool dcCanSpawn;

    /// <summary>
    /// Unscaled intervals in seconds between spawns of each type; a smaller value spawns more
    /// often.
    /// </summary>
    public float taBaseSpawnRate;
    public float saBaseSpawnRate;
    public float daBaseSpawnRate;
    public float tbBaseSpawnRate;
    public float sbBaseSpawnRate;
    public float dbBaseSpawnRate;
    public float tcBaseSpawnRate;
    public float scBaseSpawnRate;
    public float dcBaseSpawnRate;

    /// <summary>
    /// Scaled intervals actually compared against the timers, recomputed from the base values at
    /// each rebuild.
    /// </summary>
    public float taSpawnRate;
    public float saSpawnRate;
    public float daSpawnRate;
    public float tbSpawnRate;
    public float sbSpawnRate;
    public float dbSpawnRate;
    public float tcSpawnRate;
    public float scSpawnRate;
    public float dcSpawnRate;

    /// <summary>
    /// Seconds since each type last spawned and since the last boost; they keep growing while
    /// spawning is blocked.
    /// </summary>
    public float boostSpawnTimer;
    public float taSpawnTimer;
    public float saSpawnTimer;
    public float daSpawnTimer;
    public float tbSpawnTimer;
    public float sbSpawnTimer;
    public float dbSpawnTimer;
    public float tcSpawnTimer;
    public float scSpawnTimer;
    public float dcSpawnTimer;

    private void Start()
    {
        // Each timer starts at 80% of its base interval, so the first spawns come early: base 5
        // gives a timer of 4, and with multiplier 1 that type is due after 1 second.
        setTimersHigh(0.8f);
       
        // Each difficulty step above the middle allows four more enemies alive at once, and each
        // step below allows four fewer.
        maxEnemyCount += (gameManager.difficultyLevel - gameManager.middleDifficultyLevel)*4;

        
    }

    void Update()
    {
        if (canUpdate)
        {
            canUpdate = false;

            // With 13 entries, spawnRateAfterMaxLevel 0.5 and spawnRateMultiplierAfterMaxLevel
            // 0.02, the last entry is 0.5 at level 12 and 0.5 - 0.02*3 = 0.44 at level 15, so
            // intervals keep shrinking past the end of the list.
            spawnRateMultipliersList[spawnRateMultipliersList.Count - 1] = spawnRateAfterMaxLevel - (spawnRateMultiplierAfterMaxLevel * (player.level - spawnRateMultipliersList.Count + 1));

            // Levels covered by the list use their own entry; later levels use the last entry just
            // computed.
            if (spawnRateMultipliersList.Count > player.level) 
            {
                spawnRateMultiplier = spawnRateMultipliersList[(int)player.level];    
            }
            else
            {
                spawnRateMultiplier = spawnRateMultipliersList[spawnRateMultipliersList.Count - 1];
            }
            
            // Intervals change by 10% per difficulty step: two steps above the middle give a
            // factor of 0.8, so spawns come more often, and two below give 1.2.
            spawnRateMultiplier *= 1 - 0.1f* (gameManager.difficultyLevel - gameManager.middleDifficultyLevel);

            taSpawnRate = taBaseSpawnRate * spawnRateMultiplier;
            saSpawnRate = saBaseSpawnRate * spawnRateMultiplier;
            daSpawnRate = daBaseSpawnRate * spawnRateMultiplier;
            tbSpawnRate = tbBaseSpawnRate * spawnRateMultiplier;
            sbSpawnRate = sbBaseSpawnRate * spawnRateMultiplier;
            dbSpawnRate = dbBaseSpawnRate * spawnRateMultiplier;
            tcSpawnRate = tcBaseSpawnRate * spawnRateMultiplier;
            scSpawnRate = scBaseSpawnRate * spawnRateMultiplier;
            dcSpawnRate = dcBaseSpawnRate * spawnRateMultiplier;


                // These are separate ifs, not else-ifs, so from level 12 both the >= 11 and >= 12
                // blocks run and the later one sets the final list.
                if (player.level == 0)
                {

                // The list is replaced, not edited, so no codes from the previous level carry
                // over; the CanSpawn flags were already cleared by UpdateEnemySpawn.
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "ta","sa" };
                
                    taCanSpawn = true;
                    saCanSpawn = true;

                }
                if (player.level == 1)
                {

                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "ta", "sa","da" };

                    taCanSpawn = true;
                    saCanSpawn = true;
                    daCanSpawn = true;
                }
                if (player.level == 2)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "ta", "sa","da", "tb" };

                    taCanSpawn = true;
                    saCanSpawn = true;
                    daCanSpawn = true;
                    tbCanSpawn = true;

                }
                if (player.level == 3)
                {

                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "ta","da" };

                    taCanSpawn = true;
                    daCanSpawn = true;
                    
                    // Switches on one of the two types on top of ta and da and appends its code,
                    // so the level-3 list holds three codes.
                    RandomMob(true,1, new List<string> { "sa","tb"});

                }
                if (player.level == 4)
                {

                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "ta", "sa","da","tb","sb" };

                    taCanSpawn = true;
                    saCanSpawn = true;
                    daCanSpawn = true;

                    tbCanSpawn = true;
                    sbCanSpawn = true;


                    // From here on, RandomMob with false switches off some of the types just
                    // enabled and removes their codes, so the mix at a level differs from run to
                    // run.
                    RandomMob(false, 1, new List<string> { "ta", "sa", "da" });



                }
                if (player.level == 5)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "ta", "sa", "da", "tb", "sb", "db" };

                    taCanSpawn = true;
                    saCanSpawn = true;
                    daCanSpawn = true;

                    tbCanSpawn = true;
                    sbCanSpawn = true;
                    dbCanSpawn = true;

                    // Two picks from three codes; a pick cannot repeat the previous index, so two
                    // different types are disabled and one of ta, sa and da remains.
                    RandomMob(false, 2, new List<string> { "ta", "sa", "da" });
                }
                if (player.level == 6)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "db", "sb"};

                    dbCanSpawn = true;
                    sbCanSpawn = true;
            }
            if (player.level == 7)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "sa", "da", "tb", "sb", "db", "tc" };

                    saCanSpawn = true;
                    daCanSpawn = true;

                    tbCanSpawn = true;
                    sbCanSpawn = true;
                    dbCanSpawn = true;
                    tcCanSpawn = true;

                RandomMob(false, 2, new List<string> { "sa", "da", "tb" });
            }
            if (player.level == 8)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "da", "tb", "sb", "db", "tc", "sc" };

                    daCanSpawn = true;

                    tbCanSpawn = true;
                    sbCanSpawn = true;
                    dbCanSpawn = true;
                    tcCanSpawn = true;
                    scCanSpawn = true;

                RandomMob(false, 2, new List<string> { "da", "tb", "sb" });
            }
            if (player.level == 9)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "tb", "db", "tc", "sc", "dc" };

                    tbCanSpawn = true;
                    dbCanSpawn = true;
                    tcCanSpawn = true;
                    scCanSpawn = true;
                    dcCanSpawn = true;


                }
                if (player.level == 10)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "dc", "sc" };

                    dcCanSpawn = true;
                    scCanSpawn = true;
                }
                if (player.level >= 11)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "tc", "dc"        , "sc" };

                    tcCanSpawn = true;
                    scCanSpawn = true;
                    dcCanSpawn = true;
                }




                if (player.level >= 12)
                {
                enemiesToSpawnList.Clear();
                enemiesToSpawnList = new List<string> { "tb","sb","db",   "tc", "dc"        , "sc" };

                    tbCanSpawn = true;
                    sbCanSpawn = true;
                    dbCanSpawn = true;

                    tcCanSpawn = true;
                    scCanSpawn = true;
                    dcCanSpawn = true;

                    RandomMob(false, 1, new List<string> { "tb", "sb", "db"  });


                    // The max-level timer reset happens once, on the first rebuild at level 12 or
                    // above.
                    if (!hasReachedMaxLevel)
                    {
                        // For example, spawnRateAfterMaxLevel 0.5 sets each timer to 0.3 of its
                        // base interval.
                        setTimersHigh(spawnRateAfterMaxLevel-0.2f);
                        hasReachedMaxLevel = true;
                    }
                    
                }
        }

        //the timers for every enemy
        boostSpawnTimer += Time.deltaTime;

        taSpawnTimer += Time.deltaTime;
        saSpawnTimer += Time.deltaTime;
        daSpawnTimer += Time.deltaTime;

        tbSpawnTimer += Time.deltaTime;
        sbSpawnTimer += Time.deltaTime;
        dbSpawnTimer += Time.deltaTime;

        tcSpawnTimer += Time.deltaTime;
        scSpawnTimer += Time.deltaTime;
        dcSpawnTimer += Time.deltaTime;

        // The cap only blocks new spawns; timers keep growing, so several types can spawn together
        // once the count drops.
        if (gameManager.enemyCount <maxEnemyCount)
        {
            // Both flags must be true: CanSpawn comes from the level table, and AbsoluteCanSpawn
            // is only read in this class.
            if (taSpawnTimer >= taSpawnRate && taCanSpawn && taAbsoluteCanSpawn)
            {
                taSpawnTimer = 0;
                // The timer resets before the spawn, starting the next interval, and the new
                // object's name is replaced with a fixed type name.
                var newTA = Instantiate(TriangleA, RandomPosition(-10,10,-7,7), TriangleA.transform.rotation);
                newTA.name = "triangleA";

            }
            if (saSpawnTimer >= saSpawnRate && saCanSpawn && saAbsoluteCanSpawn)
            {
                saSpawnTimer = 0;
                var newSA = Instantiate(SquareA, RandomPosition(-10, 10, -7, 7), SquareA.transform.rotation);
                newSA.name = "squareA";

            }
            if (daSpawnTimer >= daSpawnRate && daCanSpawn && daAbsoluteCanSpawn)
            {
                daSpawnTimer = 0;
                var newDA = Instantiate(DiamondA, RandomPosition(-10, 10, -7, 7), DiamondA.transform.rotation);
                newDA.name = "diamondA";

            }

            if (tbSpawnTimer >= tbSpawnRate && tbCanSpawn && tbAbsoluteCanSpawn)
            {
                tbSpawnTimer = 0;
                var newTB = Instantiate(TriangleB, RandomPosition(-10, 10, -7, 7), TriangleB.transform.rotation);
                newTB.name = "triangleB";

            }
            if (sbSpawnTimer >= sbSpawnRate && sbCanSpawn && sbAbsoluteCanSpawn)
            {
                sbSpawnTimer = 0;
                var newSB = Instantiate(SquareB, RandomPosition(-10, 10, -7, 7), SquareB.transform.rotation);
                newSB.name = "squareB";

            }
            if (dbSpawnTimer >= dbSpawnRate && dbCanSpawn && dbAbsoluteCanSpawn)
            {
                dbSpawnTimer = 0;
                var newDB = Instantiate(DiamondB, RandomPosition(-10, 10, -7, 7), DiamondB.transform.rotation);
                newDB.name = "diamondB";

            }

            if (tcSpawnTimer >= tcSpawnRate && tcCanSpawn && tcAbsoluteCanSpawn)
            {
                tcSpawnTimer = 0;
                var newTC = Instantiate(TriangleC, RandomPosition(-10, 10, -7, 7), TriangleC.transform.rotation);
                newTC.name = "triangleC";

            }
            if (scSpawnTimer >= scSpawnRate && scCanSpawn && scAbsoluteCanSpawn)
            {
                scSpawnTimer = 0;
                var newSC = Instantiate(SquareC, RandomPosition(-10, 10, -7, 7), SquareC.transform.rotation);
                newSC.name = "squareC";

            }
            if (dcSpawnTimer >= dcSpawnRate && dcCanSpawn && dcAbsoluteCanSpawn)
            {
                dcSpawnTimer = 0;
                var newDC = Instantiate(DiamondC, RandomPosition(-10, 10, -7, 7), DiamondC.transform.rotation);
                newDC.name = "diamondC";

            }

        }

        // Runs after the normal spawn pass, so timers it sets lead to spawns on a later frame;
        // boostSpawnTimer allows at most one boost every 2 seconds.
        if (gameManager.enemyCount <= enemyCountThatTriggerBoost && player.level >= 3 && boostSpawnTimer>2)
        {
            boostSpawnTimer = 0;
            for (int i = 0; i < enemyToSpawnWhenBoost; i++)
            {
                // Rerolls until the index differs from the previous pick, so consecutive picks
                // name different entries.
                do
                {
                    randomNumber = Random.Range(0, enemiesToSpawnList.Count);
                }
                while (randomNumber == lastRandomNumber);
                lastRandomNumber = randomNumber;

                // Setting a timer equal to its interval makes that type due; a type whose CanSpawn
                // flag is off still does not spawn.
                if (enemiesToSpawnList[randomNumber] == "ta")
                {
                    taSpawnTimer = taSpawnRate;
                }
                else if (enemiesToSpawnList[randomNumber] == "sa")
                {
                    saSpawnTimer = saSpawnRate;
                }
                else if (enemiesToSpawnList[randomNumber] == "da")
                {
                    daSpawnTimer = daSpawnRate;
                }

                else if (enemiesToSpawnList[randomNumber] == "tb")
                {
                    tbSpawnTimer = tbSpawnRate;
                }
                else if (enemiesToSpawnList[randomNumber] == "sb")
                {
                    sbSpawnTimer = sbSpawnRate;
                }
                else if (enemiesToSpawnList[randomNumber] == "db")
                {
                    dbSpawnTimer = dbSpawnRate;
                }

                else if (enemiesToSpawnList[randomNumber] == "tc")
                {
                    tcSpawnTimer = tcSpawnRate;
                }
                else if (enemiesToSpawnList[randomNumber] == "sc")
                {
                    scSpawnTimer = scSpawnRate;
                }
                else if (enemiesToSpawnList[randomNumber] == "dc")
                {
                    dcSpawnTimer = dcSpawnRate;
                }

            }
            //delay timers to keep the boosts in place
            taSpawnTimer += taBaseSpawnRate * 0.25f;
            // Every timer, picked or not, moves forward by a quarter of its base interval, e.g. a
            // base of 4 adds 1 second.
            saSpawnTimer += saBaseSpawnRate * 0.25f;
            daSpawnTimer += daBaseSpawnRate * 0.25f;

            tbSpawnTimer += tbBaseSpawnRate * 0.25f;
            sbSpawnTimer += sbBaseSpawnRate * 0.25f;
            dbSpawnTimer += dbBaseSpawnRate * 0.25f;

            tcSpawnTimer += tcBaseSpawnRate * 0.25f;
            scSpawnTimer += scBaseSpawnRate * 0.25f;
            dcSpawnTimer += dcBaseSpawnRate * 0.25f;

        }
    }

    /// <summary>
    /// Draws points in the given box until one lies outside the camera rectangle centred on the
    /// origin, widened by 0.2 on x and 0.1 on y; with cameraWidth 8 and cameraHeight 4.5, (5, 6) is
    /// kept and (5, 3) is redrawn.
    /// </summary>
    public Vector2 RandomPosition(float minX,float maxX, float minY, float maxY)
    {
        do
        {
            randomMobPosition = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
        }
        while (randomMobPosition.x >= -gameManager.cameraWidth - 0.2f && randomMobPosition.x <= gameManager.cameraWidth + 0.2f && randomMobPosition.y >= -gameManager.cameraHeight - 0.1f && randomMobPosition.y <= gameManager.cameraHeight + 0.1f); //make the enemies spawn outside the camera
        return randomMobPosition;
    }


    /// <summary>
    /// Picks mobNumber random codes from enemyList, sets each one's CanSpawn flag to spawn, and
    /// adds that code to enemiesToSpawnList or removes it; consecutive picks never share an index.
    /// </summary>
    private void RandomMob(bool spawn, float mobNumber, List<string> enemyList)
    {
        for(int i=0; i<mobNumber; i++)
        {
            do
            {
                randomNumber = Random.Range(0, enemyList.Count);
            }
            while (randomNumber == lastRandomNumber);
            lastRandomNumber = randomNumber;

            if (enemyList[randomNumber] == "ta")
            {
                taCanSpawn = spawn;
            }
            else if (enemyList[randomNumber] == "sa")
            {
                saCanSpawn = spawn;
            }
            else if (enemyList[randomNumber] == "da")
            {
                daCanSpawn = spawn;
            }

            else if (enemyList[randomNumber] == "tb")
            {
                tbCanSpawn = spawn;
            }
            else if (enemyList[randomNumber] == "sb")
            {
                sbCanSpawn = spawn;
            }
            else if (enemyList[randomNumber] == "db")
            {
                dbCanSpawn = spawn;
            }

            else if (enemyList[randomNumber] == "tc")
            {
                tcCanSpawn = spawn;
            }
            else if (enemyList[randomNumber] == "sc")
            {
                scCanSpawn = spawn;
            }
            else if (enemyList[randomNumber] == "dc")
            {
                dcCanSpawn = spawn;
            }

            if (spawn)
            {
                enemiesToSpawnList.Add(enemyList[randomNumber]);
            }
            else 
            {
                // List.Remove drops only the first matching code and leaves the list unchanged if
                // the code is absent.
                enemiesToSpawnList.Remove(enemyList[randomNumber]); 
            }
            
        }
        


    }

    /// <summary>
    /// Clears every level-based flag and requests a rebuild; the next Update rebuilds before its
    /// spawn pass, so spawning never runs with the flags cleared.
    /// </summary>
    public void UpdateEnemySpawn()
    {
        canUpdate = true;

        

        taCanSpawn = false;
        saCanSpawn = false;
        daCanSpawn = false;

        tbCanSpawn = false;
        sbCanSpawn = false;
        dbCanSpawn = false;

        tcCanSpawn = false;
        scCanSpawn = false;
        dcCanSpawn = false;

    }

    /// <summary>
    /// Overwrites every type's timer with its base interval times the given factor, discarding
    /// elapsed time, which can also move a timer back.
    /// </summary>
    void setTimersHigh(float CouldownMultiplier)
    {
        taSpawnTimer = taBaseSpawnRate * CouldownMultiplier;
        saSpawnTimer = saBaseSpawnRate * CouldownMultiplier;
        daSpawnTimer = daBaseSpawnRate * CouldownMultiplier;

        tbSpawnTimer = tbBaseSpawnRate * CouldownMultiplier;
        sbSpawnTimer = sbBaseSpawnRate * CouldownMultiplier;
        dbSpawnTimer = dbBaseSpawnRate * CouldownMultiplier;

        tcSpawnTimer = tcBaseSpawnRate * CouldownMultiplier;
        scSpawnTimer = scBaseSpawnRate * CouldownMultiplier;
        dcSpawnTimer = dcBaseSpawnRate * CouldownMultiplier;
    }
}
