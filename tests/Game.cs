/*
 * Is the base every test class here derives from: the constructor resets the shared static engine
 * state before each test, Load and LoadGame start a scene, Wait and Press advance frames, and the
 * Find helpers search the engine's live objects by name. Player, Manager and Spawner are looked up
 * again on each use, so after a reload they follow the new scene. GameManagerTests checks the
 * manager's percentages, its per-difficulty max score and its enemy count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the scenes as the start builds them, frame by frame, with fresh PlayerPrefs at the difficulty "Moyen".
public class Game
{
    public Game()
    {
        // A new temp file for each test gives empty PlayerPrefs, so saved scores and difficulty
        // never carry over from one test to the next.
        PlayerPrefs.path = System.IO.Path.GetTempFileName();
        PlayerPrefs.SetInt("difficultyLevel", 2);
        Time.timeScale = 1;
        Input.mousePosition = new Vector3(1500, 540, 0);
        // Key state is static, so any key an earlier test left held is released here.
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            Input.SetKey(key, false);
        }
        Scenes.Register();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // Two frames of the new scene run before the test reads it.
        Wait(2);
    }

    // The game scene with no enemy spawned by the spawner
    protected void LoadGame()
    {
        Load("SampleScene");
        // This is set after loading so it overrides the value the scene sets on start, which is 11
        // at Facile.
        Spawner.maxEnemyCount = -100;
    }

    protected static void Wait(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    protected static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);
    protected static GameObject[] FindAll(string name) => Engine.Objects.Where(o => o.name == name).ToArray();
    /// <summary>
    /// This throws for a name that matches no object, because Find then returns null.
    /// </summary>
    protected static T Find<T>(string name) => Find(name).GetComponent<T>();

    protected static PlayerScript Player => Find<PlayerScript>("Player");
    protected static GameManagerScript Manager => Find<GameManagerScript>("GameManager");
    /// <summary>
    /// Spawner and Manager come from the same GameManager object.
    /// </summary>
    protected static enemySpawnManager Spawner => Find<enemySpawnManager>("GameManager");

    protected static GameObject Spawn(GameObject prefab, float x, float y)
    {
        return Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
    }
}

public class GameManagerTests : Game
{
    [Fact]
    public void BoughtPourcentagesReachThePlayersStats()
    {
        LoadGame();
        Manager.playerBulletDamagePourcentage += 10;
        Manager.playerBulletCouldownPourcentage -= 50;
        Manager.playerDashCouldownPourcentage -= 10;
        Wait(1);
        // Adding 10 percent gives 1.1 damage, and removing 10 percent gives a dash cooldown of
        // 2.7, both to three decimals.
        Assert.Equal(1.1f, Player.bulletDamage, 3);
        Assert.Equal(0.6f, Player.bulletCouldown, 3);
        Assert.Equal(2.7f, Player.dashLoadingCouldown, 3);
    }

    [Fact]
    public void TheCurrentDifficultysMaxScoreRisesAndIsSaved()
    {
        PlayerPrefs.SetInt("difficultyLevel", 3);
        PlayerPrefs.SetInt("maxScore3", 40);
        LoadGame();
        Manager.score = 30;
        Wait(1);
        // A score of 30 is below the saved 40, so the max stays; 55 beats it and is written only
        // under the key for difficulty 3.
        Assert.Equal(40, Manager.maxScore3);
        Manager.score = 55;
        Wait(1);
        Assert.Equal(55, Manager.maxScore3);
        Assert.Equal(55, PlayerPrefs.GetInt("maxScore3"));
        Assert.Equal(0, PlayerPrefs.GetInt("maxScore2"));
    }

    [Fact]
    public void EnemyCountFollowsTheLiveEnemies()
    {
        LoadGame();
        GameObject first = Spawn(Spawner.TriangleA, 5, 0);
        Spawn(Spawner.SquareA, -5, 0);
        Wait(1);
        Assert.Equal(2, Manager.enemyCount);
        Object.Destroy(first);
        Wait(2);
        Assert.Equal(1, Manager.enemyCount);
    }
}
