/*
 * Plays combat through whole frames: a frozen triangle A is placed on the player's right, bullets
 * are fired by holding the left mouse button, and each test then reads the player, the game
 * manager and the engine's object list. Target is called before ShootOnce, so the enemy is already
 * there when the bullet flies.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : Game
{
    // One bullet toward the mouse, on the right
    static void ShootOnce()
    {
        // The button is held for two frames, and each call is expected to fire a single bullet.
        Input.SetKey(KeyCode.Mouse0, true);
        Wait(2);
        Input.SetKey(KeyCode.Mouse0, false);
    }

    // A triangle A that does not move
    GameObject Target(float x, float y)
    {
        GameObject enemy = Spawn(Spawner.TriangleA, x, y);
        Wait(1);
        // Speed is zeroed one frame after spawning, once the enemy has run its first frame.
        enemy.GetComponent<TriangleAScript>().speed = 0;
        return enemy;
    }

    [Fact]
    public void KilledEnemiesGiveCoinsScoreXpRegenerationAndParticles()
    {
        LoadGame();
        Wait(20);
        Player.health = 5;
        GameObject enemy = Target(3, 0);
        // Three shots are needed because, as the piercing test shows, one hit takes a triangle A
        // from 3 health to 2.
        for (int i = 0; i < 3; i++)
        {
            ShootOnce();
            Wait(30);
        }
        Assert.DoesNotContain(enemy, Engine.Objects);
        Assert.Equal(5, Manager.score);
        Assert.Equal(5, Player.score);
        // The kill adds 0.125 health from regeneration, so 5 becomes 5.125.
        Assert.Equal(5.125f, Player.health, 3);
        Assert.NotNull(Find("deathParticles(Clone)"));
        Assert.Single(FindAll("coin(Clone)"));
    }

    [Fact]
    public void CoinsAreDrawnToANearPlayerAndCollected()
    {
        LoadGame();
        GameObject coin = Spawn(Spawner.TriangleA.GetComponent<TriangleAScript>().Coins, 3, 0);
        Wait(60);
        Assert.Equal(0, Player.coinsNumber);
        // At 3 units away the coin is not drawn in; holding D for 30 frames brings the player near
        // enough.
        Input.SetKey(KeyCode.D, true);
        Wait(30);
        Input.SetKey(KeyCode.D, false);
        Wait(30);
        Assert.Equal(1, Player.coinsNumber);
        Assert.DoesNotContain(coin, Engine.Objects);
    }

    [Fact]
    public void CoinsGoAfterTheirTimeOrWhenThePlayerDies()
    {
        LoadGame();
        GameObject coinPrefab = Spawner.TriangleA.GetComponent<TriangleAScript>().Coins;
        GameObject coin = Spawn(coinPrefab, 6, 4);
        Wait(590);
        // The coin is still there after 590 frames and gone by 605, so its time ends somewhere in
        // between.
        Assert.Contains(coin, Engine.Objects);
        Wait(15);
        Assert.DoesNotContain(coin, Engine.Objects);

        coin = Spawn(coinPrefab, 6, 4);
        Wait(5);
        Player.dead = true;
        Wait(2);
        Assert.DoesNotContain(coin, Engine.Objects);
        Assert.Equal(0, Player.coinsNumber);
    }

    [Fact]
    public void PiercingShotsPassThroughTwoEnemies()
    {
        LoadGame();
        Wait(20);
        Player.piercingShotPourcentage = 100;
        var enemies = new[] { Target(2, 0), Target(3, 0), Target(4, 0) };
        ShootOnce();
        Wait(40);
        // The first two targets each lose one of their 3 health, and the third keeps all 3.
        Assert.Equal(new float[] { 2, 2, 3 }, enemies.Select(e => e.GetComponent<TriangleAScript>().health));
    }

    [Fact]
    public void ExplosiveShotsHurtWhatIsAround()
    {
        LoadGame();
        Wait(20);
        Player.explosiveShotPourcentage = 100;
        var enemies = new[] { Target(3, 0), Target(3, 0.6f), Target(3, 2) };
        ShootOnce();
        Wait(40);
        // The targets 0 and 0.6 from the impact lose one health each; the one 2 away keeps 3.
        Assert.Equal(new float[] { 2, 2, 3 }, enemies.Select(e => e.GetComponent<TriangleAScript>().health));
    }
}
