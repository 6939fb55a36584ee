/*
 * Holds the game's shared tuning values (colours, enemy stats, upgrade prices and multipliers) and
 * keeps the player's live stats and the best scores up to date. Start finds the object tagged
 * player, reads the difficulty and the three best scores from PlayerPrefs, and records the
 * player's current stats as base values. Each Update then counts the active enemy-tagged objects,
 * saves the score as the best for the current difficulty when it is higher, and rewrites each
 * scaled player stat from its base and its percentage. Explode and SetParticleOptions spawn a
 * coloured particle burst, and RestartGame reloads the game scene at normal speed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManagerScript : MonoBehaviour
{
    //game state
    public float difficultyLevel;
    public float middleDifficultyLevel = 2;
    /// <summary>
    /// Refreshed every frame from the number of active objects tagged enemy.
    /// </summary>
    public float enemyCount;
    public bool isPaused;
    /// <summary>
    /// Compared each frame with the best score of the current difficulty and saved as an int when
    /// higher.
    /// </summary>
    public float score;
    public float maxScore1, maxScore2, maxScore3;
    public float cameraWidth = 8.9f;
    public float cameraHeight = 5f;
    public float rngProportionality = 0.2f;
    PlayerScript player;

    //colors
    public Color playerColor = new Color(0.3f, 0.8f, 1f);
    public Color taColor = new Color(1f, 0.35f, 0.35f);
    public Color tbColor = new Color(1f, 0.55f, 0.1f);
    public Color saColor = new Color(0.35f, 0.9f, 0.4f);
    public Color sbColor = new Color(1f, 0.8f, 0.2f);
    public Color scColor = new Color(0.85f, 0.3f, 0.9f);
    public Color daColor = new Color(0.3f, 0.5f, 1f);
    public Color dbColor = new Color(0.2f, 0.9f, 0.9f);
    public Color dcColor = new Color(1f, 0.3f, 0.7f);
    public Color grayColor = new Color(0.15f, 0.15f, 0.15f, 0f);
    public Color redColor = new Color(1f, 0.2f, 0.2f);

    //enemies
    public float taMaxHealth = 3, taMeleeDamage = 1, taMeleeCouldown = 1, taScoreValue = 5, taSize = 0.5f, taSpeed = 2.5f;
    public float saMaxHealth = 6, saMeleeDamage = 2, saMeleeCouldown = 1, saScoreValue = 10, saSize = 0.55f, saSpeed = 1.5f;
    public float tbMaxHealth = 4, tbMeleeDamage = 1, tbMeleeCouldown = 1, tbScoreValue = 10, tbSize = 0.5f, tbExplosionCouldown = 1.5f, tbExplosionDamage = 3;
    public float sbMaxHealth = 8, sbMeleeDamage = 2, sbMeleeCouldown = 1, sbScoreValue = 15, sbSize = 0.55f, sbSpeed = 1f, sbBulletSpeed = 4, sbBulletRange = 6, sbDistanceCouldown = 2, sbDistanceDamage = 1;
    public float scMaxHealth = 10, scMeleeDamage = 2, scMeleeCouldown = 1, scScoreValue = 20, scSize = 0.55f, scSpeed = 1f, scBulletSpeed = 3.5f, scBulletRange = 5, scDistanceCouldown = 2.5f, scExplosionDamage = 2;
    public float daMaxHealth = 4, daMeleeDamage = 1, daMeleeCouldown = 1, daScoreValue = 10, daSize = 0.5f, daSpeed = 2f, daBulletSpeed = 5, daBulletRange = 8, daDistanceCouldown = 2, daDistanceDamage = 1, daDistanceFromPlayer = 5;
    public float dbMaxHealth = 6, dbMeleeDamage = 1, dbMeleeCouldown = 1, dbScoreValue = 15, dbSize = 0.5f, dbSpeed = 2f, dbBulletSpeed = 6, dbBulletRange = 8, dbDistanceCouldown = 3, dbDistanceDamage = 1, dbDistanceFromPlayer = 5;
    public float dcMaxHealth = 8, dcMeleeDamage = 2, dcMeleeCouldown = 1, dcScoreValue = 20, dcSize = 0.5f, dcSpeed = 1.5f, dcDistanceCouldown = 4, dcDistanceDamage = 3, dcDistanceFromPlayer = 6;
    public float ltaMaxHealth = 2, ltaMeleeDamage = 1, ltaMeleeCouldown = 1, ltaScoreValue = 5, ltaSize = 0.35f, ltaSpeed = 3.5f;

    //upgrades
    public float playerStatsMultiplier = 10;
    public float playerAdvancedStatsMultiplier = 10;
    public float playerHealthMultiplier = 2;
    public float playerPierceableTargetsNumberMultiplier = 1;

    /// <summary>
    /// Percent bonuses over the base stats recorded in Start: 0 leaves a stat at its base, and 50
    /// makes it 1.5 times the base, except the couldown (see Update).
    /// </summary>
    public float playerBulletRangePourcentage;
    public float playerBulletDamagePourcentage;
    public float playerBulletCouldownPourcentage;
    public float playerBulletSpeedPourcentage;
    public float playerSpeedPourcentage;
    public float playerRegenerationPourcentage;
    public float playerDashCouldownPourcentage;

    public float rangeAdvancement = 1, damageAdvancement = 1, fireRateAdvancement = 1, bulletSpeedAdvancement = 1, speedAdvancement = 1, healthAdvancement = 1;
    public float regenerationAdvancement = 1, tripleShotAdvancement = 1, explosiveShotAdvancement = 1, piercingShotAdvancement = 1, dashCouldownAdvancement = 1;

    public float rangeCardPrice = 6, damageCardPrice = 8, fireRateCardPrice = 8, bulletSpeedCardPrice = 5, speedCardPrice = 6, healthCardPrice = 7;
    public float regenerationCardPrice = 6, tripleShotCardPrice = 25, explosiveShotCardPrice = 20, piercingShotCardPrice = 15, dashCouldownCardPrice = 7;

    public float priceMultiplier = 1.2f;
    public float xpMultiplier = 1.5f;
    public float randomisationButtonPrice = 5;
    public float secondBaseRandomisationButtonPrice = 5;
    public float randomisationMinus = 0.1f;

    //player's starting stats, that the pourcentages raise
    float baseBulletRange, baseBulletDamage, baseBulletCouldown, baseBulletSpeed, baseSpeed, baseRegeneration, baseDashLoadingCouldown;

    /// <summary>
    /// The base values recorded here are the ones Update scales every frame, so writing those
    /// PlayerScript fields directly is undone on the next frame.
    /// </summary>
    void Start()
    {
        // Needs an active object tagged exactly player that carries a PlayerScript; Scenes gives
        // that tag to the Player object.
        player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerScript>();

        // PlayerPrefs.GetInt gives 0 for a missing key, and only 1, 2 and 3 have a best-score slot
        // in Update, so at 0 no best score is saved.
        difficultyLevel = PlayerPrefs.GetInt("difficultyLevel");
        maxScore1 = PlayerPrefs.GetInt("maxScore1");
        maxScore2 = PlayerPrefs.GetInt("maxScore2");
        maxScore3 = PlayerPrefs.GetInt("maxScore3");

        // These are the values the player has when Start runs, so the starting stats must already
        // be set by then.
        baseBulletRange = player.bulletRange;
        baseBulletDamage = player.bulletDamage;
        baseBulletCouldown = player.bulletCouldown;
        baseBulletSpeed = player.bulletSpeed;
        baseSpeed = player.speed;
        baseRegeneration = player.regeneration;
        baseDashLoadingCouldown = player.dashLoadingCouldown;
    }

    void Update()
    {
        enemyCount = GameObject.FindGameObjectsWithTag("enemy").Length;

        // Only the branch for the current difficulty runs, and the best score is written on every
        // frame it rises; the int cast drops fractions, so a score of 12.7 stays 12.7 in maxScore1
        // but is saved as 12.
        if (difficultyLevel == 1 && score > maxScore1)
        {
            maxScore1 = score;
            PlayerPrefs.SetInt("maxScore1", (int)maxScore1);
        }
        else if (difficultyLevel == 2 && score > maxScore2)
        {
            maxScore2 = score;
            PlayerPrefs.SetInt("maxScore2", (int)maxScore2);
        }
        else if (difficultyLevel == 3 && score > maxScore3)
        {
            maxScore3 = score;
            PlayerPrefs.SetInt("maxScore3", (int)maxScore3);
        }

        // Each stat is base × (1 + percent / 100): range 6 at 50 gives 9. The couldown divides
        // instead: 0.3 at +50 gives 0.2, and at -50 gives 0.6.
        player.bulletRange = baseBulletRange * (1 + playerBulletRangePourcentage / 100);
        player.bulletDamage = baseBulletDamage * (1 + playerBulletDamagePourcentage / 100);
        // Cadence de Tir is a rate: +N% shortens the couldown, -50% (Tir Triple) doubles it
        player.bulletCouldown = baseBulletCouldown / (1 + playerBulletCouldownPourcentage / 100);
        player.bulletSpeed = baseBulletSpeed * (1 + playerBulletSpeedPourcentage / 100);
        player.speed = baseSpeed * (1 + playerSpeedPourcentage / 100);
        player.regeneration = baseRegeneration * (1 + playerRegenerationPourcentage / 100);
        // Multiplied, so a positive percentage lengthens the dash wait: base 3 at -20 gives 2.4,
        // and at +20 gives 3.6.
        player.dashLoadingCouldown = baseDashLoadingCouldown * (1 + playerDashCouldownPourcentage / 100);
    }

    /// <summary>
    /// Switches the given area collider on, then plays a copy of the particles template at
    /// position, sized and coloured by the arguments. The copy is destroyed after one second, and
    /// the template itself is not played.
    /// </summary>
    public void Explode(CircleCollider2D area, Color firstColor, Color secondColor, float particlesNumber, float particlesSize, ParticleSystem particles, Vector3 position)
    {
        area.enabled = true;
        ParticleSystem instance = Instantiate(particles, position, Quaternion.Euler(0, 0, 0));
        Destroy(instance.gameObject, 1f);
        var main = instance.main;
        main.startSize = particlesSize;
        SetParticleOptions(instance, particlesNumber, firstColor, secondColor);
    }

    public void SetParticleOptions(ParticleSystem particles, float particlesNumber, Color firstColor, Color secondColor)
    {
        var main = particles.main;
        main.startColor = new ParticleSystem.MinMaxGradient(firstColor, secondColor);
        // The count is cut to an int: 12.9 allows 12 particles.
        main.maxParticles = (int)particlesNumber;
        particles.Play();
    }

    public void RestartGame()
    {
        // Time.timeScale is global and survives a scene load, so it is reset before the reload.
        Time.timeScale = 1;
        SceneManager.LoadScene("SampleScene");
    }
}
