/*
 * Builds both scenes in code and registers the builders with Engine under the names that LoadScene
 * uses. The menu builder creates a camera, a canvas, a drifting triangle, a hidden credits window
 * and a MenuManager, and wires its fields and five button handlers. The game builder first
 * registers template objects through Engine.Asset: particles, bullet, coin, laser, laser aim,
 * health indicator, upgrade card and nine enemy kinds. It then creates the GameManager with its
 * spawner, the EnemyManager, the Player and the Canvas with its UI manager, and links them to each
 * other and to the templates by assigning their public fields. The tags set here (player, enemy,
 * gameManager, enemyManager, Bullet, upgradeCard) are what tag lookups such as
 * GameManagerScript.Start find.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

// The two scenes of the game, built in code: the objects, the prefabs, the values of the inspector and the buttons' methods.
public static class Scenes
{
    /// <summary>
    /// Same values as the saColor, sbColor and scColor defaults in GameManagerScript, but they are
    /// separate copies, so changing one side leaves the other unchanged.
    /// </summary>
    static readonly Color saColor = new Color(0.35f, 0.9f, 0.4f), sbColor = new Color(1f, 0.8f, 0.2f), scColor = new Color(0.85f, 0.3f, 0.9f);

    /// <summary>
    /// The names must match the strings given to LoadScene: MenuScene in Program.Main and
    /// SampleScene in GameManagerScript.RestartGame.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("MenuScene", BuildMenuScene);
        Engine.AddScene("SampleScene", BuildSampleScene);
    }

    static void BuildMenuScene()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        // Only its transform is kept, as the parent of every menu text and button.
        Transform canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;

        GameObject menuTriangle = new GameObject("menuTriangle");
        menuTriangle.AddComponent<Rigidbody2D>().drag = 3;
        AddSprite(menuTriangle);

        GameObject creditsWindow = Make("creditsWindow", canvas);
        MakeText("creditsText", "Crédits\nUn jeu de tir en vue de dessus\nClic gauche pour fermer", creditsWindow.transform);
        // Hidden after its text is added. The text counts as inactive too, because
        // activeInHierarchy follows the parent, so show lists neither.
        creditsWindow.SetActive(false);

        MenuManager menuManager = new GameObject("MenuManager").AddComponent<MenuManager>();
        menuManager.speed = 4;
        menuManager.triangleColorTint = 0.6f;
        menuManager.triangleColorSpeed = 0.1f;
        menuManager.saColor = saColor;
        menuManager.sbColor = sbColor;
        menuManager.scColor = scColor;
        menuManager.creditsWindow = creditsWindow;
        menuManager.menuTriangle = menuTriangle;
        menuManager.MainCamera = camera;
        menuManager.maxScoreText = MakeText("maxScoreText", "", canvas);
        menuManager.currentDifficultyText = MakeText("currentDifficultyText", "", canvas);

        // Each button is named by its label and runs the MenuManager method set as its onClick;
        // show prints these names in brackets.
        MakeButton("Plus facile", canvas).onClick = menuManager.lowerDifficultyLevel;
        MakeButton("Plus difficile", canvas).onClick = menuManager.higherDifficultyLevel;
        MakeButton("Jouer", canvas).onClick = menuManager.LoadGameScene;
        MakeButton("Crédits", canvas).onClick = menuManager.ShowCredits;
        MakeButton("Quitter", canvas).onClick = menuManager.QuitGame;
    }

    static void BuildSampleScene()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();

        // particles and the other prefabs
        ParticleSystem bulletParticles = Asset("bulletParticles").AddComponent<ParticleSystem>();
        // bulletParticles is shared by the bullet template and the player.
        ParticleSystem explosionParticles = Asset("explosionParticles").AddComponent<ParticleSystem>();
        ParticleSystem deathParticles = Asset("deathParticles").AddComponent<ParticleSystem>();
        ParticleSystem laserParticles = Asset("laserParticles").AddComponent<ParticleSystem>();

        GameObject bullet = Asset("bullet");
        bullet.tag = "Bullet";
        // In Unity, colliders scale with their object, so with this 0.005 scale the 20 by 20 box
        // below spans 0.1 units and the 150 radius spans 0.75.
        bullet.transform.localScale = new Vector3(0.005f, 0.005f, 1);
        BulletScript bulletScript = bullet.AddComponent<BulletScript>();
        bulletScript.bulletCollider = bullet.AddComponent<BoxCollider2D>();
        bulletScript.bulletCollider.isTrigger = true;
        bulletScript.bulletCollider.size = new Vector2(20, 20);
        bulletScript.explosionArea = bullet.AddComponent<CircleCollider2D>();
        bulletScript.explosionArea.isTrigger = true;
        bulletScript.explosionArea.radius = 150;
        // The explosion area starts switched off; GameManagerScript.Explode is the method that
        // switches such an area on.
        bulletScript.explosionArea.enabled = false;
        bulletScript.rb = bullet.AddComponent<Rigidbody2D>();
        bulletScript.spriteRenderer = AddSprite(bullet);
        bulletScript.light2D = bullet.AddComponent<Light2D>();
        bulletScript.explosionParticles = explosionParticles;
        bulletScript.bulletParticles = bulletParticles;
        // Each clip's place in the array is its index: 0 impact, 1 explosion, 2 pierce.
        bulletScript.audioClips = Clips("bulletImpact", "bulletExplosion", "bulletPierce");

        GameObject coin = Asset("coin");
        CoinsScript coinsScript = coin.AddComponent<CoinsScript>();
        AddSprite(coin);
        coinsScript.rb = coin.AddComponent<Rigidbody2D>();
        coinsScript.rb.drag = 3;
        coinsScript.coinAnimator = coin.AddComponent<Animator>();
        coinsScript.coinAnimator.enabled = false;
        coinsScript.speed = 0.5f;
        coinsScript.attractingSpeed = 7;
        coinsScript.attractingRadius = 2;
        coinsScript.coinsValue = 1;
        coinsScript.depopTime = 10;
        coinsScript.audioClips = Clips("coin");

        GameObject laser = Asset("laser");
        BoxCollider2D laserCollider = laser.AddComponent<BoxCollider2D>();
        laserCollider.isTrigger = true;
        laserCollider.size = new Vector2(0.15f, 20);
        // Offset 10 with height 20 makes the 0.15-wide box run from the laser's origin to 20 units
        // along its local y axis.
        laserCollider.offset = new Vector2(0, 10);
        AddSprite(laser);

        GameObject laserAiming = Asset("laserAiming");
        laserAiming.AddComponent<laserAimingScript>();
        AddSprite(laserAiming);

        // An empty template with only a transform; the UI manager receives it as its health
        // indicator.
        GameObject healthIndicator = Asset("healthIndicator");

        // Built as a plain GameObject and registered at the end, once its texts, image and button
        // are in place, so copies of it carry them all.
        GameObject upgradeCard = new GameObject("upgradeCard");
        upgradeCard.tag = "upgradeCard";
        upgradeCardScript cardScript = upgradeCard.AddComponent<upgradeCardScript>();
        cardScript.button = upgradeCard.AddComponent<Button>();
        cardScript.titleText = MakeText("titleText", "", upgradeCard.transform);
        cardScript.descriptionText = MakeText("descriptionText", "", upgradeCard.transform);
        cardScript.priceText = MakeText("priceText", "", upgradeCard.transform);
        cardScript.cardImage = Make("cardImage", upgradeCard.transform);
        cardScript.imageSpriteRenderer = AddSprite(cardScript.cardImage);
        // Eleven sprites named card0 to card10, as many as the eleven card prices in
        // GameManagerScript.
        cardScript.spriteArray = new Sprite[11];
        for (int i = 0; i < 11; i++)
        {
            cardScript.spriteArray[i] = new Sprite { name = "card" + i };
        }
        cardScript.lowGrayColor = new Color(0.1f, 0.1f, 0.1f, 0f);
        cardScript.colorModificator = 0.1f;
        Engine.Asset(upgradeCard);

        // enemies
        TriangleAScript triangleA = Enemy<TriangleAScript>("TriangleA", coin);
        triangleA.circleCollider = triangleA.gameObject;

        TriangleBScript triangleB = Enemy<TriangleBScript>("TriangleB", coin);
        triangleB.triangleBExplosionArea = triangleB.gameObject.AddComponent<CircleCollider2D>();
        triangleB.triangleBExplosionArea.isTrigger = true;
        // A radius of 4, far wider than the 0.5 body circle, and switched off at the start.
        triangleB.triangleBExplosionArea.radius = 4;
        triangleB.triangleBExplosionArea.enabled = false;
        triangleB.explosionParticles = explosionParticles;
        triangleB.flashAnimator = triangleB.gameObject.AddComponent<Animator>();
        triangleB.flashAnimator.enabled = false;
        triangleB.audioClips = Clips("triangleBExplosion");

        LittleTriangleScript triangleC = Enemy<LittleTriangleScript>("TriangleC", coin);
        SquareAScript squareA = Enemy<SquareAScript>("SquareA", coin);
        SquareBScript squareB = Enemy<SquareBScript>("SquareB", coin);
        SquareCScript squareC = Enemy<SquareCScript>("SquareC", coin);
        DiamondAScript diamondA = Enemy<DiamondAScript>("DiamondA", coin);
        DiamondBScript diamondB = Enemy<DiamondBScript>("DiamondB", coin);

        DiamondCScript diamondC = Enemy<DiamondCScript>("DiamondC", coin);
        diamondC.laser = laser;
        diamondC.laserAiming = laserAiming;
        diamondC.audioClips = Clips("laser");
        // Among the enemies, only DiamondC gets an AudioSource.
        diamondC.audioSource = diamondC.gameObject.AddComponent<AudioSource>();

        // the scene
        GameObject gameManagerObject = new GameObject("GameManager");
        // Tags are matched exactly, so the lowercase names here must stay as the lookups spell
        // them, such as player in GameManagerScript.Start.
        gameManagerObject.tag = "gameManager";
        GameManagerScript gameManager = gameManagerObject.AddComponent<GameManagerScript>();
        // The spawner shares the GameManager's object.
        enemySpawnManager spawner = gameManagerObject.AddComponent<enemySpawnManager>();

        GameObject enemyManagerObject = new GameObject("EnemyManager");
        enemyManagerObject.tag = "enemyManager";
        EnemyManagerScript enemyManager = enemyManagerObject.AddComponent<EnemyManagerScript>();

        GameObject playerObject = new GameObject("Player");
        playerObject.tag = "player";
        playerObject.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        PlayerScript player = playerObject.AddComponent<PlayerScript>();
        playerUpgradesScript playerUpgrades = playerObject.AddComponent<playerUpgradesScript>();
        player.rb = playerObject.AddComponent<Rigidbody2D>();
        player.circleCollider = playerObject.AddComponent<CircleCollider2D>();
        player.spriteRenderer = AddSprite(playerObject);
        player.audioSource = playerObject.AddComponent<AudioSource>();
        // The sprites named player and playerDash are at indexes 0 and 1.
        player.spriteArray = new[] { new Sprite { name = "player" }, new Sprite { name = "playerDash" } };
        player.audioClips = Clips("playerHurt", "playerDash", "dashReady");
        player.dashParticles = new GameObject("dashParticles").AddComponent<ParticleSystem>();
        player.bulletParticles = bulletParticles;
        player.bullet = bullet;
        player.gameManager = gameManager;
        player.playerUpgrades = playerUpgrades;
        player.MainCamera = camera;
        // These starting stats are the base values that GameManagerScript records and then scales
        // by its percentages, e.g. a bulletCouldown of 0.3 becomes 0.2 at +50.
        player.health = 10;
        player.maxHealth = 10;
        player.speed = 5;
        player.regeneration = 1;
        player.bulletDamage = 1;
        player.bulletSpeed = 10;
        player.bulletRange = 6;
        player.bulletCouldown = 0.3f;
        player.shootState = "Simple";
        player.pierceableTargetsNumber = 1;
        player.dashLoadingCouldown = 3;
        player.dashDuration = 0.15f;
        player.dashSpeed = 20;

        enemyManager.gameManager = gameManager;
        enemyManager.player = player;
        enemyManager.bullet = bullet;
        enemyManager.laser = laser;
        enemyManager.deathParticle = deathParticles;
        enemyManager.laserParticles = laserParticles;

        spawner.gameManager = gameManager;
        spawner.player = player;
        spawner.playerUpgrades = playerUpgrades;
        spawner.maxEnemyCount = 15;
        spawner.enemyToSpawnWhenBoost = 3;
        spawner.enemyCountThatTriggerBoost = 3;
        // Thirteen multipliers from 1 down to 0.6; spawnRateAfterMaxLevel below repeats the last
        // one.
        spawner.spawnRateMultipliersList = new List<float> { 1f, 0.95f, 0.9f, 0.9f, 0.85f, 0.8f, 0.8f, 0.75f, 0.7f, 0.7f, 0.65f, 0.6f, 0.6f };
        spawner.spawnRateAfterMaxLevel = 0.6f;
        spawner.spawnRateMultiplierAfterMaxLevel = 0.02f;
        spawner.TriangleA = triangleA.gameObject;
        spawner.TriangleB = triangleB.gameObject;
        spawner.TriangleC = triangleC.gameObject;
        spawner.SquareA = squareA.gameObject;
        spawner.SquareB = squareB.gameObject;
        spawner.SquareC = squareC.gameObject;
        spawner.DiamondA = diamondA.gameObject;
        spawner.DiamondB = diamondB.gameObject;
        spawner.DiamondC = diamondC.gameObject;
        // All nine enemy kinds may spawn.
        spawner.taAbsoluteCanSpawn = spawner.saAbsoluteCanSpawn = spawner.daAbsoluteCanSpawn = true;
        spawner.tbAbsoluteCanSpawn = spawner.sbAbsoluteCanSpawn = spawner.dbAbsoluteCanSpawn = true;
        spawner.tcAbsoluteCanSpawn = spawner.scAbsoluteCanSpawn = spawner.dcAbsoluteCanSpawn = true;
        spawner.taBaseSpawnRate = 2;
        spawner.saBaseSpawnRate = 3;
        spawner.daBaseSpawnRate = 4;
        spawner.tbBaseSpawnRate = 5;
        spawner.sbBaseSpawnRate = 5;
        spawner.dbBaseSpawnRate = 6;
        spawner.tcBaseSpawnRate = 3;
        spawner.scBaseSpawnRate = 7;
        spawner.dcBaseSpawnRate = 8;

        // the interface
        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        UiManagerScript uiManager = canvas.gameObject.AddComponent<UiManagerScript>();
        uiManager.gameManager = gameManager;
        uiManager.enemySpawnManager = spawner;
        uiManager.player = player;
        uiManager.playerUpgrades = playerUpgrades;
        uiManager.canvas = canvas;
        uiManager.healthIndicator = healthIndicator;
        uiManager.maxHealthIndicatorsNumber = 5;
        uiManager.xpNeededForNextLevel = 20;
        uiManager.healthGreenRectangle = Make("healthGreenRectangle", canvas.transform).AddComponent<Image>();
        uiManager.DashGreenRectangle = Make("DashGreenRectangle", canvas.transform).AddComponent<Image>();
        uiManager.xpCyanShape = Make("xpCyanShape", canvas.transform).AddComponent<Image>();
        // Gradient.Evaluate blends linearly from the dim green to the brighter one as time goes
        // from 0 to 1.
        uiManager.dashGradient = new Gradient { startColor = new Color(0.2f, 0.4f, 0.2f), endColor = new Color(0.3f, 0.8f, 0.3f) };
        uiManager.dashReadyColor = new Color(0.4f, 1f, 0.4f);
        uiManager.healthText = MakeText("healthText", "", canvas.transform);
        uiManager.levelText = MakeText("levelText", "", canvas.transform);
        uiManager.coinsText = MakeText("coinsText", "", canvas.transform);
        uiManager.scoreText = MakeText("scoreText", "", canvas.transform);
        uiManager.maxScoreText = MakeText("maxScoreText", "", canvas.transform);
        uiManager.difficultyText = MakeText("difficultyText", "", canvas.transform);
        uiManager.autoFireTexte = MakeText("autoFireTexte", "Tir automatique", canvas.transform);

        GameObject statsMenue = Make("statsMenue", canvas.transform);
        uiManager.commonStatsText = MakeText("commonStatsText", "", statsMenue.transform);
        uiManager.mediumStatsText = MakeText("mediumStatsText", "", statsMenue.transform);
        uiManager.advancedStatsText = MakeText("advancedStatsText", "", statsMenue.transform);
        // Hidden after its three texts are added, so they are hidden with it; the same statsMenue
        // goes to both the UI manager and the upgrades script.
        statsMenue.SetActive(false);
        uiManager.statsMenue = statsMenue;

        GameObject selectUpgradesText = Make("SelectUpgradesText", canvas.transform);
        MakeText("selectUpgradesTitle", "Choisissez une amélioration", selectUpgradesText.transform);
        // Continuer calls ResumeFromUpgrades and Relancer calls Randomisation on the player's
        // upgrades script; the reroll price text sits inside the Relancer button.
        MakeButton("Continuer", selectUpgradesText.transform).onClick = playerUpgrades.ResumeFromUpgrades;
        Button randomisationButton = MakeButton("Relancer", selectUpgradesText.transform);
        randomisationButton.onClick = playerUpgrades.Randomisation;
        playerUpgrades.randomisationPriceText = MakeText("randomisationPriceText", "", randomisationButton.transform);
        selectUpgradesText.SetActive(false);
        playerUpgrades.SelectUpgradesText = selectUpgradesText;
        playerUpgrades.statsMenue = statsMenue;
        playerUpgrades.randomisationButton = randomisationButton;
        // The upgrades script receives the card's Button component, not the card GameObject.
        playerUpgrades.upgradeCard = cardScript.button;
        playerUpgrades.player = player;
        playerUpgrades.gameManager = gameManager;
        playerUpgrades.canvas = canvas;

        GameObject pauseMenue = Make("pauseMenue", canvas.transform);
        MakeText("pauseText", "Pause", pauseMenue.transform);
        // A pause panel whose single Reprendre button calls UiManagerScript.Resume, hidden at the
        // start.
        MakeButton("Reprendre", pauseMenue.transform).onClick = uiManager.Resume;
        pauseMenue.SetActive(false);
        uiManager.pauseMenue = pauseMenue;

        GameObject gameOverScreen = Make("gameOverScreen", canvas.transform);
        // Hidden at the start; its text holds two lines joined by a newline, which show prints
        // with a slash.
        MakeText("gameOverText", "Partie terminée\nAppuyez sur Entrée pour recommencer", gameOverScreen.transform);
        gameOverScreen.SetActive(false);
        uiManager.gameOverScreen = gameOverScreen;
    }

    // An enemy prefab: tag "enemy", a circle that is not a trigger, a body, a sprite and the coin it drops,
    // set on its script by their names, as in the inspector.
    static T Enemy<T>(string name, GameObject coin) where T : MonoBehaviour
    {
        // Every enemy script must declare public fields named rb, spriteRenderer and Coins.
        // GetField gives null for a missing one and SetValue then throws, so a renamed field stops
        // the scene build.
        GameObject enemy = Asset(name);
        enemy.tag = "enemy";
        // Radius 0.5 and not a trigger, unlike the bullet and explosion colliders.
        enemy.AddComponent<CircleCollider2D>().radius = 0.5f;
        T script = enemy.AddComponent<T>();
        typeof(T).GetField("rb").SetValue(script, enemy.AddComponent<Rigidbody2D>());
        typeof(T).GetField("spriteRenderer").SetValue(script, AddSprite(enemy));
        typeof(T).GetField("Coins").SetValue(script, coin);
        return script;
    }

    static GameObject Asset(string name)
    {
        return Engine.Asset(new GameObject(name));
    }

    static GameObject Make(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        // Setting parent also adds the object to the parent's children list.
        gameObject.transform.parent = parent;
        return gameObject;
    }

    // A blank placeholder sprite
    static SpriteRenderer AddSprite(GameObject gameObject)
    {
        SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
        // The sprite takes the object's name, and show prints every active object whose sprite is
        // set, so each object given a sprite here is listed with its position.
        spriteRenderer.sprite = new Sprite { name = gameObject.name };
        return spriteRenderer;
    }

    // Blank placeholder sounds
    static AudioClip[] Clips(params string[] names)
    {
        var clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Every clip is 0.5 seconds long.
            clips[i] = new AudioClip { name = names[i], length = 0.5f };
        }
        return clips;
    }

    static Text MakeText(string name, string text, Transform parent)
    {
        Text newText = Make(name, parent).AddComponent<Text>();
        newText.text = text;
        return newText;
    }

    static Button MakeButton(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Button>();
    }
}
