/*
 * Drives the in-game HUD and pause flow each frame from player and game-manager state. It spawns
 * floating health-gain indicators, eases the health, XP and dash bars toward their targets, and
 * redraws coins, score, best score, difficulty and stat summaries. Level-ups are also resolved
 * here: score is spent as XP, the next threshold grows, every card price rises, and advanced card
 * names are added to the shared upgrade list. Start must run first so the saved difficulty and the
 * health baseline exist before Update compares against them. Escape toggles a pause that Resume
 * undoes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UiManagerScript : MonoBehaviour
{
    /// <summary>
    /// Indexed by difficultyLevel minus one, so level 1 shows the first entry; difficultyLevel has
    /// to stay within 1 to 3 for the label lookup in Update.
    /// </summary>
    public List<string> difficultyStatesList = new List<string>() { "Facile", "Moyen", "Difficile" };

    private float hue;
    /// <summary>
    /// Health seen on the previous frame; a rise above it is what spawns a health indicator.
    /// </summary>
    private float previousHealth;
    /// <summary>
    /// XP threshold for the next level; it is subtracted from player.score and multiplied by the
    /// manager's xpMultiplier on each level-up.
    /// </summary>
    public float xpNeededForNextLevel;

    public playerUpgradesScript playerUpgrades;
    public PlayerScript player;
    public GameObject healthIndicator;
    public GameObject gameOverScreen;
    public GameObject statsMenue;
    public GameObject pauseMenue;
    public Text commonStatsText;
    public Text mediumStatsText;
    public Text advancedStatsText;
    public Image healthGreenRectangle;
    public Image DashGreenRectangle;
    public Image xpCyanShape;
    public Text healthText;
    public Text levelText;
    public Text coinsText;
    public Text scoreText;
    public Text maxScoreText;
    public Text difficultyText;
    public Text autoFireTexte;
    public Gradient dashGradient;
    public Color dashReadyColor;

    public GameManagerScript gameManager;
    public enemySpawnManager enemySpawnManager;
    public Canvas canvas;
    private string playerBulletCouldownPourcentage;
    /// <summary>
    /// Upper bound of the indicator tag cycle; tags run from healthIndicator1 up to this value and
    /// then wrap.
    /// </summary>
    public float maxHealthIndicatorsNumber;
    public float healthIndicatorSerieNumber;
    /// <summary>
    /// Set once Tir Triple has been offered, so the name is never added again even after buying the
    /// card removes it from the list.
    /// </summary>
    private bool hasMultishot;

    public bool hasGameOvered;
    /// <summary>
    /// Counts Escape presses that reach the pause branch; a value of 2 triggers Resume.
    /// </summary>
    private float timer;


    void Start()
    {
        // Loads the stored difficulty before the first Update uses it for colors, best score and
        // the difficulty label.
        gameManager.difficultyLevel = PlayerPrefs.GetInt("difficultyLevel");

        // Seeds the baseline so the starting health is not counted as a gain on the first frame.
        previousHealth = player.health;
    }
    void Update()
    {
        // Only increases spawn an indicator, and one pair is excluded: health rounding to 10 now
        // and to 0 on the previous frame. For example, 6.2 to 7.4 spawns one, but 0 to 10 does
        // not.
        if (player.health > previousHealth && !new List<float>() { (float)System.Math.Round(player.health, 0), (float)System.Math.Round(previousHealth, 0)}.SequenceEqual(new List<float>() {10, 0}))
        {
            GameObject instanciatedHealthIndicator = Instantiate(healthIndicator, new Vector3(-4.3f, 4.47f), transform.rotation, canvas.transform);
            // The indicator's name carries the gain rounded to one decimal, so going from 6.2 to
            // 7.4 names it "1.2".
            instanciatedHealthIndicator.name = System.Math.Round(player.health - previousHealth, 1).ToString();

            healthIndicatorSerieNumber += 1;
            // With a maximum of 3, successive indicators are tagged healthIndicator1, 2, 3, then 1
            // again.
            if (healthIndicatorSerieNumber > maxHealthIndicatorsNumber)
            {
                healthIndicatorSerieNumber = 1;
            }
            instanciatedHealthIndicator.tag = $"healthIndicator{healthIndicatorSerieNumber}";
        }
        // Refreshed every frame, so steady health never retriggers an indicator.
        previousHealth = player.health;



        // Moves a quarter of the remaining distance each frame: from 0.2 toward a target of 1.0
        // the bar shows 0.4, then 0.55, easing in.
        healthGreenRectangle.fillAmount = Mathf.Lerp(healthGreenRectangle.fillAmount, player.health / player.maxHealth, 0.25f);

        float correctedHealth = (float)System.Math.Round(player.health, 2);
        float correctedMaxHealth = (float)System.Math.Round(player.maxHealth, 2);
        healthText.text = $"{correctedHealth}/{correctedMaxHealth}";

        // The game-over screen is raised only once through hasGameOvered, but Return restarts the
        // game on any frame while health stays at or below zero.
        if (player.health <= 0)
        {
            if (!hasGameOvered)
            {
                player.dead = true;
                gameOverScreen.SetActive(true);
                hasGameOvered = true;
                
            }
            if (Input.GetKey(KeyCode.Return))
            {
                gameManager.RestartGame();
            }
        }

        // Uses the same quarter-step easing as the health bar, with the fill being score over the
        // current threshold.
        xpCyanShape.fillAmount = Mathf.Lerp(xpCyanShape.fillAmount, player.score / xpNeededForNextLevel, 0.25f);
        levelText.text = player.level.ToString();


        // Resolves at most one level per frame, and leftover XP carries over. Example: score 130,
        // threshold 100 and multiplier 1.5 give score 30, one more level and a new threshold of
        // 150. Dead players do not level.
        if (player.score >= xpNeededForNextLevel && !player.dead)
        {
            player.score -= xpNeededForNextLevel;
            player.level += 1;

            xpNeededForNextLevel *= gameManager.xpMultiplier;

            // Marks an upgrade choice as pending, which also blocks the Escape pause below.
            playerUpgrades.canUpgrade = true;

            enemySpawnManager.UpdateEnemySpawn();

            // Tested after the increment, so the level-up that reaches level 1 leaves prices
            // alone. Each price is multiplied and rounded to a whole number, so 20 at multiplier
            // 1.3 becomes 26.
            if (player.level > 1)
            {
                gameManager.healthCardPrice = (float)System.Math.Round(gameManager.healthCardPrice * gameManager.priceMultiplier, 0);
                gameManager.rangeCardPrice = (float)System.Math.Round(gameManager.rangeCardPrice * gameManager.priceMultiplier, 0);
                gameManager.bulletSpeedCardPrice = (float)System.Math.Round(gameManager.bulletSpeedCardPrice * gameManager.priceMultiplier, 0);
                gameManager.damageCardPrice = (float)System.Math.Round(gameManager.damageCardPrice * gameManager.priceMultiplier, 0);
                gameManager.speedCardPrice = (float)System.Math.Round(gameManager.speedCardPrice * gameManager.priceMultiplier, 0);
                gameManager.regenerationCardPrice = (float)System.Math.Round(gameManager.regenerationCardPrice * gameManager.priceMultiplier, 0);
                gameManager.fireRateCardPrice = (float)System.Math.Round(gameManager.fireRateCardPrice * gameManager.priceMultiplier, 0);
                gameManager.dashCouldownCardPrice = (float)System.Math.Round(gameManager.dashCouldownCardPrice * gameManager.priceMultiplier, 0);

                gameManager.tripleShotCardPrice = (float)System.Math.Round(gameManager.tripleShotCardPrice * gameManager.priceMultiplier, 0);
                gameManager.explosiveShotCardPrice = (float)System.Math.Round(gameManager.explosiveShotCardPrice * gameManager.priceMultiplier, 0);
                gameManager.piercingShotCardPrice = (float)System.Math.Round(gameManager.piercingShotCardPrice * gameManager.priceMultiplier, 0);
            }

            // Adds two copies of the name at once; the card's purchase handler removes both.
            if (player.level > 2 && !playerUpgrades.cardNameList.Contains("Tir Transperçant"))
            {
                for (int i = 0; i < 2; i++)
                {
                    playerUpgrades.cardNameList.Add("Tir Transperçant");
                }
            }
            if (player.level > 4 && !playerUpgrades.cardNameList.Contains("Tir Explosif"))
            {
                playerUpgrades.cardNameList.Add("Tir Explosif");
            }
            if (player.level > 5 && !playerUpgrades.cardNameList.Contains("Tir Triple") && !hasMultishot)
            {
                playerUpgrades.cardNameList.Add("Tir Triple");
                hasMultishot = true;
            }
        }

        float dashLoadingRatio = player.dashLoadingTimer / player.dashLoadingCouldown;
        // A lerp factor of 1 returns the target outright, so the dash bar snaps to its value
        // instead of easing.
        DashGreenRectangle.fillAmount = Mathf.Lerp(DashGreenRectangle.fillAmount, dashLoadingRatio, 1);
        DashGreenRectangle.color = dashGradient.Evaluate(dashLoadingRatio);
        // A full charge replaces the gradient color with the ready color.
        if (dashLoadingRatio >= 1)
        {
            DashGreenRectangle.color = dashReadyColor;
        }


        coinsText.text = player.coinsNumber.ToString();

        scoreText.text = $"score: {gameManager.score}\n";

        // Levels 1 and 2 pick their own color and best score, and every other value uses the
        // third.
        if (gameManager.difficultyLevel == 1)
        {
            maxScoreText.color = gameManager.saColor;
            maxScoreText.text = $"max: {gameManager.maxScore1}";
        }
        else if (gameManager.difficultyLevel == 2)
        {
            maxScoreText.color = gameManager.sbColor;
            maxScoreText.text = $"max: {gameManager.maxScore2}";
        }
        else
        {
            maxScoreText.color = gameManager.scColor;
            maxScoreText.text = $"max: {gameManager.maxScore3}";
        }

        if (gameManager.difficultyLevel == 1)
        {
            scoreText.color = gameManager.saColor;
        }
        else if (gameManager.difficultyLevel == 2)
        {
            scoreText.color = gameManager.sbColor;
        }
        else
        {
            scoreText.color = gameManager.scColor;
        }


        // The first Escape pauses, freezes time and sets timer to 1. Because this branch still
        // runs while paused, a second Escape raises timer to 2 and the check below resumes.
        // Pausing is blocked while an upgrade is pending or the player is dead.
        if (Input.GetKeyDown(KeyCode.Escape) && !playerUpgrades.canUpgrade && !player.dead)
        {
            gameManager.isPaused = true;
            pauseMenue.SetActive(true);
            statsMenue.SetActive(true);
            Time.timeScale = 0;
            timer += 1;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && timer == 2)
        {
            Resume();
        }


        // Negative values already print their minus sign, so only zero and positive values get a
        // "+": -50 shows "-50" and 10 shows "+10".
        if (gameManager.playerBulletCouldownPourcentage < 0)
        {
            playerBulletCouldownPourcentage = $"{(float)System.Math.Round(gameManager.playerBulletCouldownPourcentage)}";
        }
        else
        {
            playerBulletCouldownPourcentage = $"+{(float)System.Math.Round(gameManager.playerBulletCouldownPourcentage)}";
        }
        commonStatsText.text = $"Cadence de Tir : {playerBulletCouldownPourcentage}%\n" +
            $"Dégâts : +{(float)System.Math.Round(gameManager.playerBulletDamagePourcentage)}%\n" +
            $"Portée : +{(float)System.Math.Round(gameManager.playerBulletRangePourcentage)}%\n" +
            $"Vitesse des Projectiles : +{(float)System.Math.Round(gameManager.playerBulletSpeedPourcentage)}%\n" +
            $"Vitesse : +{(float)System.Math.Round(gameManager.playerSpeedPourcentage)}%\n" +
            $"Cooldown du Dash : {(float)System.Math.Round(gameManager.playerDashCouldownPourcentage)}%" +
            $"\nPoints de Vie : {(float)System.Math.Round(player.maxHealth)}\n" +
            $"Régénération : +{(float)System.Math.Round(gameManager.playerRegenerationPourcentage)}%";

        mediumStatsText.text = $"Tir Transperçant : {(float)System.Math.Round(player.piercingShotPourcentage)}%\n" +
            $"Cibles Transperçables : {(float)System.Math.Round(player.pierceableTargetsNumber)}";
        advancedStatsText.text = $"Tir Explosif : {(float)System.Math.Round(player.explosiveShotPourcentage)}%\n" +
            $"Mode de Tir : {player.shootState}";

        difficultyText.text = "Difficulté : " + difficultyStatesList[(int)(gameManager.difficultyLevel - 1)];
        if (gameManager.difficultyLevel == 1)
        {
            difficultyText.color = gameManager.saColor;
        }
        else if (gameManager.difficultyLevel == 2)
        {
            difficultyText.color = gameManager.sbColor;
        }
        else
        {
            difficultyText.color = gameManager.scColor;
        }

        // The auto-fire label mirrors the player's flag on every frame.
        if (player.isAutoFiring)
        {
            autoFireTexte.enabled = true;
        }
        else
        {
            autoFireTexte.enabled = false;
        }
    }
    public void Resume()
    {
        // Resetting the counter makes the next Escape pause again instead of resuming.
        timer = 0;
        gameManager.isPaused = false;
        pauseMenue.SetActive(false);
        statsMenue.SetActive(false);
        // Restores normal speed after the pause set timeScale to 0.
        Time.timeScale = 1;
        

    }
}
