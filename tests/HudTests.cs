/*
 * Sets the player's and the manager's fields, lets frames pass, and checks what the HUD texts and
 * bars show, along with how pause, game over and the saved max score behave across key presses and
 * scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : Game
{
    static string Text(string name) => Find<Text>(name).text;

    [Fact]
    public void TheHudShowsThePlayersState()
    {
        LoadGame();
        Player.health = 7;
        Player.coinsNumber = 4;
        Manager.score = 12;
        Manager.playerBulletDamagePourcentage = 10;
        Wait(60);
        Assert.Equal("7/10", Text("healthText"));
        // The bar shows health over max health: 7 / 10 = 0.7.
        Assert.Equal(0.7f, Find<Image>("healthGreenRectangle").fillAmount, 2);
        Assert.Equal("0", Text("levelText"));
        Assert.Equal("4", Text("coinsText"));
        Assert.Equal("score: 12\n", Text("scoreText"));
        // No max was saved, so the max shown is the score itself, 12.
        Assert.Equal("max: 12", Text("maxScoreText"));
        Assert.Equal("Difficulté : Moyen", Text("difficultyText"));
        Assert.Equal(Manager.sbColor, Find<Text>("difficultyText").color);
        Assert.Equal(Player.dashLoadingTimer / 3, Find<Image>("DashGreenRectangle").fillAmount, 3);
        Assert.Contains("Dégâts : +10%", Text("commonStatsText"));
        Assert.Equal("Tir Explosif : 0%\nMode de Tir : Simple", Text("advancedStatsText"));
        Player.score = 10;
        Wait(30);
        // At level 0, 10 xp out of the 20 needed fills half the bar; 20 also fits the upgrade
        // tests, where 25 xp levels up and leaves 5.
        Assert.Equal(0.5f, Find<Image>("xpCyanShape").fillAmount, 2);
    }

    [Fact]
    public void EscapePausesAndEscapeOrTheButtonResumes()
    {
        LoadGame();
        Press(KeyCode.Escape);
        Assert.True(Find("pauseMenue").activeInHierarchy);
        Assert.True(Find("statsMenue").activeInHierarchy);
        Assert.Equal(0, Time.timeScale);
        Input.SetKey(KeyCode.D, true);
        Wait(10);
        // Time.timeScale is 0, so ten frames with D held leave the player at x 0.
        Assert.Equal(0, Player.transform.position.x);
        Press(KeyCode.Escape);
        Assert.False(Find("pauseMenue").activeInHierarchy);
        Assert.Equal(1, Time.timeScale);
        // The game pauses again so that the Reprendre button, not Escape, is what resumes it.
        Press(KeyCode.Escape);
        Engine.Click("Reprendre");
        Assert.False(Find("statsMenue").activeInHierarchy);
        Assert.False(Manager.isPaused);
        Wait(10);
        Assert.True(Player.transform.position.x > 0);
    }

    [Fact]
    public void AtNoHealthTheGameIsOverAndEnterRestarts()
    {
        LoadGame();
        PlayerScript player = Player;
        player.health = 0;
        Wait(30);
        Assert.True(Find("gameOverScreen").activeInHierarchy);
        Assert.True(player.dead);
        Press(KeyCode.Return);
        Wait(2);
        // The restart builds a new player, which the Player property finds afresh.
        Assert.NotSame(player, Player);
        Assert.Equal(10, Player.health);
        Assert.False(Find("gameOverScreen").activeInHierarchy);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MaxScoresAreKeptAcrossRuns()
    {
        LoadGame();
        Manager.score = 25;
        Wait(1);
        string path = PlayerPrefs.path;
        // The test expects the saved 25 to be read back after the path moves away and returns.
        PlayerPrefs.path = path + ".other";
        PlayerPrefs.path = path;
        Load("MenuScene");
        Assert.Equal("Score Max:\n25", Find<Text>("maxScoreText").text);
        Load("SampleScene");
        Wait(1);
        Assert.Equal("max: 25", Text("maxScoreText"));
        // The new run starts its score at 0, while the max of 25 stays.
        Assert.Equal(0, Manager.score);
    }
}
