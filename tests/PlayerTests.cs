/*
 * Checks movement, dashing and shooting by holding keys and placing the mouse, then reads the
 * player's fields and counts the bullets in the engine's object list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Game
{
    [Fact]
    public void MovesWithTheAxesAndDashesWhenTheBarIsFull()
    {
        LoadGame();
        Input.SetKey(KeyCode.D, true);
        Wait(30);
        Input.SetKey(KeyCode.D, false);
        Assert.True(Player.transform.position.x > 2.3f);
        // After 180 more frames the dash bar is full; the next test shows it is not yet full at 60
        // frames.
        Wait(180);
        Assert.True(Player.isDashReady);
        // W stays held, so the dash goes upward and the y velocity equals dashSpeed.
        Input.SetKey(KeyCode.W, true);
        Press(KeyCode.Mouse1);
        Wait(1);
        Assert.True(Player.isDashing);
        // The collider is off only while dashing, which lasts under 20 frames here.
        Assert.False(Player.circleCollider.enabled);
        Assert.Equal(Player.dashSpeed, Player.rb.velocity.y, 2);
        Wait(20);
        Assert.False(Player.isDashing);
        Assert.True(Player.circleCollider.enabled);
    }

    [Fact]
    public void NoDashBeforeTheBarIsFull()
    {
        LoadGame();
        Wait(60);
        Press(KeyCode.Mouse1);
        Assert.False(Player.isDashing);
        Assert.True(Player.circleCollider.enabled);
    }

    [Fact]
    public void ShootsTowardTheMouseWhileHeldOrOnAutoFire()
    {
        LoadGame();
        // The mouse is straight above the player, so the bullet keeps x at 0 and rises.
        Input.mousePosition = new Vector3(960, 1000, 0);
        Wait(20);
        Input.SetKey(KeyCode.Mouse0, true);
        Wait(2);
        Input.SetKey(KeyCode.Mouse0, false);
        Wait(5);
        GameObject bullet = Find("playerBullet");
        Assert.Equal(0, bullet.transform.position.x, 2);
        Assert.True(bullet.transform.position.y > 0.45f);
        Assert.Single(FindAll("playerBullet"));

        // Q switches auto-fire on; sixty frames without the mouse button still add bullets.
        Press(KeyCode.Q);
        Assert.True(Find<Text>("autoFireTexte").enabled);
        Wait(60);
        Assert.True(FindAll("playerBullet").Length > 1);
        Press(KeyCode.Q);
        Assert.False(Find<Text>("autoFireTexte").enabled);
    }

    [Fact]
    public void TripleShotFiresThree()
    {
        LoadGame();
        Player.shootState = "Triple";
        Wait(20);
        Input.SetKey(KeyCode.Mouse0, true);
        Wait(2);
        Input.SetKey(KeyCode.Mouse0, false);
        Assert.Equal(3, FindAll("playerBullet").Length);
    }
}
