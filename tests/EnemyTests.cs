/*
 * Checks each enemy kind by spawning it at a set distance from the player at the origin, running
 * frames, and then reading positions, names, spawned bullets and the player's health. Health is
 * not reset between the parts of one test, so later asserts count on from the earlier result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : Game
{
    /// <summary>
    /// This is the distance from the origin in the xy plane, where the player starts.
    /// </summary>
    static float Distance(GameObject enemy) => ((Vector2)enemy.transform.position).magnitude;

    [Fact]
    public void EnemiesSpawnOutsideTheViewByLevel()
    {
        Load("SampleScene");
        var seen = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < 300; i++)
        {
            Wait(1);
            // Except(seen) makes sure each enemy is checked only once, on the first frame it is
            // found.
            foreach (var enemy in GameObject.FindGameObjectsWithTag("enemy").Except(seen))
            {
                Assert.Contains(enemy.name, new[] { "triangleA", "squareA" });
                // At least one coordinate must lie past the view edges: beyond 8.9 across or
                // beyond 5 up or down.
                Assert.True(Mathf.Abs(enemy.transform.position.x) > 8.9f || Mathf.Abs(enemy.transform.position.y) > 5f);
                seen.Add(enemy);
            }
        }
        Assert.True(seen.Count > 2);
    }

    [Fact]
    public void TrianglesAAndCAndSquaresAChaseAndHurtOnContact()
    {
        LoadGame();
        var chasers = new[] { Spawn(Spawner.TriangleA, 4, 0), Spawn(Spawner.TriangleC, 0, 4), Spawn(Spawner.SquareA, -4, 0) };
        Wait(30);
        Assert.All(chasers, chaser => Assert.True(Distance(chaser) < 3.5f));
        Wait(150);
        // Chasers that start 4 away must be under 3.5 within 30 frames, and they hurt the player
        // within 150 more.
        Assert.True(Player.health < 10);
    }

    [Fact]
    public void DiamondsKeepTheirDistanceAndShootAimedBullets()
    {
        LoadGame();
        GameObject diamondA = Spawn(Spawner.DiamondA, 2, 0);
        Wait(60);
        Assert.True(diamondA.transform.position.x > 3.5f);
        Wait(120);
        Assert.Equal(9, Player.health);
        Object.Destroy(diamondA);

        Spawn(Spawner.DiamondB, 5.35f, 0);
        Wait(300);
        // This counts on from the 9 left after diamond A, so diamond B must deal 3 damage in 300
        // frames.
        Assert.Equal(6, Player.health);
    }

    [Fact]
    public void SquaresBAndCSpinAndShootFourWaysAndCsBulletsExplode()
    {
        LoadGame();
        GameObject squareB = Spawn(Spawner.SquareB, 3, 0);
        // No bullet after 119 frames but four after 121, so the first volley of four falls between
        // those two waits.
        Wait(119);
        Assert.Empty(FindAll("squareBBullet"));
        Wait(2);
        Assert.Equal(4, FindAll("squareBBullet").Length);
        Assert.NotEqual(0, squareB.transform.rotation.eulerAngles.z);
        Object.Destroy(squareB);

        Spawn(Spawner.SquareC, -6, 0);
        Wait(170);
        // Bullets under both names are counted, because some may already carry the exploding name.
        Assert.Equal(4, FindAll("squareCBullet").Length + FindAll("explodingSquareBulletC").Length);
        bool exploded = false;
        // The explosion area is checked on every one of 150 frames, and one sighting is enough.
        for (int i = 0; i < 150; i++)
        {
            Wait(1);
            exploded |= FindAll("explodingSquareBulletC").Any(b => b.GetComponent<BulletScript>().explosionArea.enabled);
        }
        Assert.True(exploded);
    }

    [Fact]
    public void TriangleBFlashesAndExplodesNearThePlayer()
    {
        LoadGame();
        GameObject triangleB = Spawn(Spawner.TriangleB, 3, 0);
        Wait(2);
        Assert.True(triangleB.GetComponent<Animator>().enabled);
        // Health is raised to 100 so the blast cannot end the game before the asserts run.
        Player.health = 100;
        Wait(90);
        Assert.Equal("explodingTriangleB", triangleB.name);
        Wait(10);
        Assert.Null(Find("explodingTriangleB"));
        Assert.True(Player.health <= 100 - Manager.tbExplosionDamage);
    }

    [Fact]
    public void DiamondCAimsAndFiresALaser()
    {
        LoadGame();
        Spawn(Spawner.DiamondC, 6, 0);
        Wait(245);
        Assert.NotNull(Find("laser(Clone)"));
        Assert.True(Find<laserAimingScript>("laserAiming(Clone)").hasShot);
        // Only the laser's damage is expected here, so nothing else may hit the player in these
        // 245 frames.
        Assert.Equal(10 - Manager.dcDistanceDamage, Player.health);
    }
}
