/*
 * Checks the menu scene: the difficulty read from PlayerPrefs and its clamped buttons, the max
 * score kept per difficulty under "maxScore" plus the level, the credits window, the Jouer and
 * Quitter buttons, and the triangle that follows the mouse. Level 1 shows Facile, 2 shows Moyen
 * and 3 shows Difficile.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    static string Difficulty => Find<Text>("currentDifficultyText").text;
    static string MaxScore => Find<Text>("maxScoreText").text;

    [Fact]
    public void OpensWithTheSavedDifficultyAndItsMaxScore()
    {
        PlayerPrefs.SetInt("difficultyLevel", 1);
        PlayerPrefs.SetInt("maxScore1", 30);
        Load("MenuScene");
        Assert.Equal("Facile", Difficulty);
        Assert.Equal("Score Max:\n30", MaxScore);
    }

    [Fact]
    public void ASavedDifficultyOutsideOneToThreeClearsThePrefsAndSetsMoyen()
    {
        // A level of 4 lies outside 1 to 3, so the prefs are cleared, maxScore2 with them, and the
        // level goes back to 2.
        PlayerPrefs.SetInt("difficultyLevel", 4);
        PlayerPrefs.SetInt("maxScore2", 30);
        Load("MenuScene");
        Assert.Equal("Moyen", Difficulty);
        Assert.Equal(0, PlayerPrefs.GetInt("maxScore2"));
        Assert.Equal(2, PlayerPrefs.GetInt("difficultyLevel"));
    }

    [Fact]
    public void TheDifficultyButtonsStayBetweenFacileAndDifficile()
    {
        PlayerPrefs.SetInt("maxScore3", 70);
        Load("MenuScene");
        Engine.Click("Plus difficile");
        // Starting from Moyen, this second click would go past Difficile, and the difficulty is
        // expected to stay there.
        Engine.Click("Plus difficile");
        Assert.Equal("Difficile", Difficulty);
        Assert.Equal("Score Max:\n70", MaxScore);
        Engine.Click("Plus facile");
        Engine.Click("Plus facile");
        // Three clicks down from Difficile stop at Facile, whose max score was never saved and so
        // shows 0.
        Engine.Click("Plus facile");
        Assert.Equal("Facile", Difficulty);
        Assert.Equal("Score Max:\n0", MaxScore);
    }

    [Fact]
    public void CreditsOpenAndALeftClickClosesThem()
    {
        Load("MenuScene");
        GameObject credits = Find("creditsWindow");
        Assert.True(Engine.Click("Crédits"));
        // The window is checked only after a few frames.
        Wait(5);
        Assert.True(credits.activeInHierarchy);
        Press(KeyCode.Mouse0);
        Assert.False(credits.activeInHierarchy);
    }

    [Fact]
    public void PlaySavesTheDifficultyAndLoadsTheGameAtIt()
    {
        Load("MenuScene");
        Engine.Click("Plus facile");
        Engine.Click("Jouer");
        Wait(2);
        Assert.Null(Find("MenuManager"));
        Assert.Equal(1, PlayerPrefs.GetInt("difficultyLevel"));
        Assert.Equal(1, Manager.difficultyLevel);
        // Reaching the game through Jouer rather than LoadGame leaves the spawner limit as the
        // scene sets it: 11 at Facile.
        Assert.Equal(11, Spawner.maxEnemyCount);
        Assert.Equal("Difficulté : Facile", Find<Text>("difficultyText").text);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Load("MenuScene");
        Engine.Click("Quitter");
        Assert.True(Engine.hasQuit);
        // hasQuit is static, so it is cleared for the tests that follow.
        Engine.hasQuit = false;
    }

    [Fact]
    public void TheTriangleTurnsTowardTheMouseIsPushedAndChangesColour()
    {
        Load("MenuScene");
        GameObject triangle = Find("menuTriangle");
        Color firstColor = triangle.GetComponent<SpriteRenderer>().color;
        Input.mousePosition = new Vector3(1500, 540, 0);
        Wait(30);
        Assert.True(triangle.transform.position.x > 0.1f);
        Assert.Equal(0, triangle.transform.position.y, 2);
        // With the mouse to the right, the triangle turns to 270 degrees about z and is pushed
        // past x 0.1, while y stays at 0.
        Assert.Equal(270, triangle.transform.rotation.eulerAngles.z, 0);
        Assert.NotEqual(firstColor, triangle.GetComponent<SpriteRenderer>().color);
    }
}
