/*
 * Checks the level-up screen and its upgrade cards: reaching the xp needed pauses the game and
 * puts three distinct cards on the canvas, and a click on a card buys its effect if the coins
 * cover its price. Relancer redraws the cards and Continuer closes the screen. Card builds one
 * named card directly, so an effect can be tested without leveling up, and LevelUpTo jumps to a
 * given level in one step.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : Game
{
    static playerUpgradesScript Upgrades => Player.GetComponent<playerUpgradesScript>();
    static GameObject[] Cards => GameObject.FindGameObjectsWithTag("upgradeCard");

    // A card of that name on the upgrade screen
    static GameObject Card(string name)
    {
        // The card is parented to the upgrade canvas like the drawn cards, and its name both lets
        // Engine.Click find it and picks the upgrade it gives.
        Button card = UnityEngine.Object.Instantiate(Upgrades.upgradeCard, new Vector3(0, 0.2f, 0), Quaternion.Euler(0, 0, 0), Upgrades.canvas.transform);
        card.name = name;
        // One frame lets the card set its price and colour against the current coins.
        Wait(1);
        return card.gameObject;
    }

    [Fact]
    public void LevelUpPausesWithThreeCardsAndChangesTheSpawns()
    {
        LoadGame();
        Player.score = 25;
        Wait(3);
        Assert.Equal(1, Player.level);
        // 25 xp against the 20 needed at level 0 gives level 1 with 5 left over, and the next
        // level needs 30.
        Assert.Equal(5, Player.score);
        Assert.Equal(30, Find<UiManagerScript>("Canvas").xpNeededForNextLevel);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("SelectUpgradesText").activeInHierarchy);
        Assert.Equal(3, Cards.Length);
        Assert.Equal(3, Cards.Select(c => c.name).Distinct().Count());
        Assert.All(Cards, card => Assert.StartsWith(card.name + "\n", card.GetComponent<upgradeCardScript>().titleText.text));
        Assert.Equal(new[] { "ta", "sa", "da" }, Spawner.enemiesToSpawnList);
        Assert.Equal(6, Manager.rangeCardPrice);
    }

    static void LevelUpTo(int level)
    {
        // The level is set one below the target and the xp to exactly what is needed, so a single
        // level-up lands on the target level.
        Player.level = level - 1;
        Player.score = Find<UiManagerScript>("Canvas").xpNeededForNextLevel;
        Wait(2);
    }

    [Fact]
    public void LaterLevelsRaiseThePricesAndUnlockTheAdvancedCards()
    {
        LoadGame();
        LevelUpTo(3);
        Assert.Equal(7, Manager.rangeCardPrice);
        Assert.Equal(2, Upgrades.cardNameList.Count(n => n == "Tir Transperçant"));
        Assert.DoesNotContain("Tir Explosif", Upgrades.cardNameList);
        LevelUpTo(5);
        Assert.Contains("Tir Explosif", Upgrades.cardNameList);
        Assert.DoesNotContain("Tir Triple", Upgrades.cardNameList);
        LevelUpTo(6);
        Assert.Single(Upgrades.cardNameList, n => n == "Tir Triple");
        Assert.Equal(2, Upgrades.cardNameList.Count(n => n == "Tir Transperçant"));
    }

    [Fact]
    public void EachCardDoesItsEffectForItsPrice()
    {
        LoadGame();
        Player.coinsNumber = 1000;
        var effects = new (string card, Func<float> value, float expected)[]
        {
            ("Portée", () => Manager.playerBulletRangePourcentage, 10),
            ("Dégâts", () => Manager.playerBulletDamagePourcentage, 10),
            ("Cadence de Tir", () => Manager.playerBulletCouldownPourcentage, 10),
            ("Vitesse des Projectiles", () => Manager.playerBulletSpeedPourcentage, 13),
            ("Vitesse", () => Manager.playerSpeedPourcentage, 6.6f),
            ("Vie", () => Player.health, 12),
            ("Régénération", () => Manager.playerRegenerationPourcentage, 10),
            ("Tir Triple", () => Manager.playerBulletCouldownPourcentage, -40),
            ("Tir Explosif", () => Player.explosiveShotPourcentage, 10),
            ("Tir Transperçant", () => Player.piercingShotPourcentage, 10),
            ("Cooldown du Dash", () => Manager.playerDashCouldownPourcentage, -10),
        };
        // Cards are bought in turn and their effects add up, so order matters: Cadence de Tir
        // first puts the cooldown percentage at 10, and Tir Triple then takes it to -40, a drop of
        // 50.
        foreach (var (card, value, expected) in effects)
        {
            GameObject cardObject = Card(card);
            Engine.Click(card);
            // Values are compared to three decimals, because Vitesse gives 6.6.
            Assert.Equal(expected, value(), 3);
            Assert.DoesNotContain(cardObject, Engine.Objects);
        }
        Assert.Equal(12, Player.maxHealth);
        Assert.Equal("Triple", Player.shootState);
        // The eleven prices together come to 113 coins.
        Assert.Equal(1000 - 113, Player.coinsNumber);
        Assert.Equal(2, Manager.damageAdvancement);
    }

    [Fact]
    public void ACardTheCoinsCantPayIsRedAndDisabled()
    {
        LoadGame();
        Player.coinsNumber = 7;
        GameObject card = Card("Dégâts");
        // Seven coins do not cover the Dégâts price, so the button is off, the price is red, and
        // the click changes nothing.
        Assert.False(card.GetComponent<Button>().interactable);
        Assert.Equal(Manager.redColor, card.GetComponent<upgradeCardScript>().priceText.color);
        Engine.Click("Dégâts");
        Assert.Equal(0, Manager.playerBulletDamagePourcentage);
        Assert.Equal(7, Player.coinsNumber);
        Assert.Contains(card, Engine.Objects);
    }

    [Fact]
    public void RerollCostsAPriceThatDoublesAndContinueRaisesItsBase()
    {
        LoadGame();
        Player.coinsNumber = 20;
        // 20 xp is exactly what level 0 needs, so the upgrade screen opens within two frames.
        Player.score = 20;
        Wait(2);
        var firstCards = Cards;
        Engine.Click("Relancer");
        Wait(1);
        // The first reroll costs 5 of the 20 coins and doubles its price to 10, and every card is
        // replaced by a new object.
        Assert.Equal(15, Player.coinsNumber);
        Assert.Equal(10, Manager.randomisationButtonPrice);
        Assert.Equal(3, Cards.Length);
        Assert.Empty(Cards.Intersect(firstCards));

        Player.coinsNumber = 5;
        Wait(1);
        // Five coins are below the price of 10, so the button is disabled and the second click
        // does nothing.
        Assert.False(Upgrades.randomisationButton.interactable);
        Assert.Equal(Manager.redColor, Find<Text>("randomisationPriceText").color);
        Engine.Click("Relancer");
        Assert.Equal(5, Player.coinsNumber);

        Engine.Click("Continuer");
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Cards);
        Assert.False(Find("SelectUpgradesText").activeInHierarchy);
        // After Continuer the price is 5.5 rather than 10, so the next screen's reroll starts from
        // a raised base.
        Assert.Equal(5.5f, Manager.randomisationButtonPrice, 3);
    }
}
