/*
 * Runs one purchasable upgrade card whose GameObject name picks the upgrade it stands for. Each
 * frame, Update reads that upgrade's price and level from the shared game manager, shows the level
 * as a Roman numeral, tints the texts and image by level, sets the sprite and description, and
 * disables the button when the player's coins fall short. A click on an enabled card applies the
 * stat change to the game manager or player, deducts the price, raises the matching advancement
 * counter and destroys the card. Some advanced cards also remove their names from the upgrade list
 * so they stop being offered. Start finds the manager, player and upgrade list by tag.
 */
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class upgradeCardScript : MonoBehaviour, IPointerClickHandler
{
    public playerUpgradesScript playerUpgrades;

    public Text titleText;
    public GameObject cardImage;
    public SpriteRenderer imageSpriteRenderer;
    public Text descriptionText;
    public Text priceText;
    public GameManagerScript gameManager;
    public Sprite[] spriteArray;
    private PlayerScript player;
    public Button button;

    public Color lowGrayColor;
    public float colorModificator;
    /// <summary>
    /// Level last read from the game manager. Update assigns it after computing the tint and title,
    /// so those use the previous frame's value, and the very first frame sees 0.
    /// </summary>
    private float currentAdvancement;

    public void OnPointerClick(PointerEventData eventData)
    {
        // This handler runs separately from the Button's own click handling, so it checks the flag
        // that Update clears when the card is unaffordable.
        if (button.interactable)
        {
            // Unity destroys the object at the end of the frame, so the upgrade below is still
            // applied.
            Destroy(gameObject);

            // Card names are distinct, so at most one of these blocks runs per click.
            if (name == "Portée")
            {
                gameManager.playerBulletRangePourcentage += gameManager.playerStatsMultiplier;
                player.coinsNumber -= gameManager.rangeCardPrice;

                gameManager.rangeAdvancement += 1;
            }
            if (name == "Dégâts")
            {
                gameManager.playerBulletDamagePourcentage += gameManager.playerStatsMultiplier;
                player.coinsNumber -= gameManager.damageCardPrice;

                gameManager.damageAdvancement += 1;
            }
            if (name == "Cadence de Tir")
            {
                gameManager.playerBulletCouldownPourcentage += gameManager.playerStatsMultiplier;
                player.coinsNumber -= gameManager.fireRateCardPrice;

                gameManager.fireRateAdvancement += 1;
            }
            if (name == "Vitesse des Projectiles")
            {
                // Projectile speed gains 1.33 times the base step, rounded, so a step of 10 adds
                // 13.
                gameManager.playerBulletSpeedPourcentage += (float)System.Math.Round(gameManager.playerStatsMultiplier * 1.33f, 0);
                player.coinsNumber -= gameManager.bulletSpeedCardPrice;

                gameManager.bulletSpeedAdvancement += 1;
            }
            if (name == "Vitesse")
            {
                // Speed gains 0.66 times the step without rounding, so a step of 10 adds 6.6 while
                // the description shows 7.
                gameManager.playerSpeedPourcentage += gameManager.playerStatsMultiplier * 0.66f;
                player.coinsNumber -= gameManager.speedCardPrice;

                gameManager.speedAdvancement += 1;
            }
            if (name == "Vie")
            {
                player.maxHealth += gameManager.playerHealthMultiplier;
                // Buying health also refills the player to the new maximum.
                player.health = player.maxHealth;
                player.coinsNumber -= gameManager.healthCardPrice;

                gameManager.healthAdvancement += 1;
            }
            if (name == "Régénération")
            {
                gameManager.playerRegenerationPourcentage += gameManager.playerStatsMultiplier;
                player.coinsNumber -= gameManager.regenerationCardPrice;

                gameManager.regenerationAdvancement += 1;
            }
            if (name == "Tir Triple")
            {
                player.shootState = "Triple";
                player.coinsNumber -= gameManager.tripleShotCardPrice;

                gameManager.tripleShotAdvancement += 1;

                // Triple shot lowers the fire-rate percentage by 50 points, matching its
                // description.
                gameManager.playerBulletCouldownPourcentage -= 50;

                // Remove takes out the first matching entry, so a single-copy name disappears
                // after one purchase.
                playerUpgrades.cardNameList.Remove("Tir Triple");
            }
            if (name == "Tir Explosif")
            {
                player.explosiveShotPourcentage += gameManager.playerAdvancedStatsMultiplier;
                player.coinsNumber -= gameManager.explosiveShotCardPrice;

                gameManager.explosiveShotAdvancement += 1;

                // Checked after the increment, so the sixth purchase is the last one that keeps
                // the card offered.
                if (gameManager.explosiveShotAdvancement > 5)
                {
                    playerUpgrades.cardNameList.Remove("Tir Explosif");
                }
            }
            if (name == "Tir Transperçant")
            {
                player.piercingShotPourcentage += gameManager.playerAdvancedStatsMultiplier;
                player.coinsNumber -= gameManager.piercingShotCardPrice;

                gameManager.piercingShotAdvancement += 1;

                if (gameManager.piercingShotAdvancement > 5)
                {
                    // The name is added to the list twice, so both copies are removed.
                    playerUpgrades.cardNameList.Remove("Tir Transperçant");
                    playerUpgrades.cardNameList.Remove("Tir Transperçant");
                }
            }
            if (name == "Cooldown du Dash")
            {
                // Subtracted because a shorter dash cooldown is the benefit; the stats panel shows
                // it as a negative percentage.
                gameManager.playerDashCouldownPourcentage -= gameManager.playerStatsMultiplier;
                player.coinsNumber -= gameManager.dashCouldownCardPrice;

                gameManager.dashCouldownAdvancement += 1;
            }
        }
    }

    void Start()
    {
        // Found by tag at runtime, replacing any inspector reference; player and playerUpgrades
        // come from the same tagged object.
        gameManager = GameObject.FindWithTag("gameManager").GetComponent<GameManagerScript>();
        player = GameObject.FindWithTag("player").GetComponent<PlayerScript>();
        playerUpgrades = GameObject.FindWithTag("player").GetComponent<playerUpgradesScript>();
    }

    void Update()
    {
        // Basic cards tint from saColor, with red shifted by colorModificator for each level above
        // 1: with a modifier of 0.05 at level 3, red rises by 0.1. lowGrayColor is added to the
        // title and image but not the description, and Color addition sums alpha too.
        if (name == "Portée" || name == "Dégâts" || name == "Cadence de Tir" || name == "Vitesse des Projectiles" || name == "Vitesse" || name == "Vie" || name == "Régénération" || name == "Cooldown du Dash")
        {
            titleText.text = $"{name}\n{ConvertIntToRoman(currentAdvancement)}";
            titleText.color = new Color(gameManager.saColor.r + colorModificator * (currentAdvancement - 1), gameManager.saColor.g, gameManager.saColor.b) + lowGrayColor;
            imageSpriteRenderer.color = new Color(gameManager.saColor.r + colorModificator * (currentAdvancement - 1), gameManager.saColor.g, gameManager.saColor.b) + lowGrayColor;
            descriptionText.color = new Color(gameManager.saColor.r + colorModificator * (currentAdvancement - 1), gameManager.saColor.g, gameManager.saColor.b);
        }
        // Piercing cards tint from sbColor, with green lowered by colorModificator for each level
        // above 1.
        if (name == "Tir Transperçant")
        {
            titleText.text = $"{name}\n{ConvertIntToRoman(currentAdvancement)}";
            titleText.color = new Color(gameManager.sbColor.r, gameManager.sbColor.g - colorModificator * (currentAdvancement - 1), gameManager.sbColor.b) + lowGrayColor;
            imageSpriteRenderer.color = new Color(gameManager.sbColor.r, gameManager.sbColor.g - colorModificator * (currentAdvancement - 1), gameManager.sbColor.b) + lowGrayColor;
            descriptionText.color = new Color(gameManager.sbColor.r, gameManager.sbColor.g - colorModificator * (currentAdvancement - 1), gameManager.sbColor.b);
        }
        // Triple and explosive cards tint from scColor, with blue raised by colorModificator for
        // each level above 1.
        if (name == "Tir Triple" || name == "Tir Explosif")
        {
            titleText.text = $"{name}\n{ConvertIntToRoman(currentAdvancement)}";
            titleText.color = new Color(gameManager.scColor.r, gameManager.scColor.g, gameManager.scColor.b + colorModificator * (currentAdvancement - 1)) + lowGrayColor;
            imageSpriteRenderer.color = new Color(gameManager.scColor.r, gameManager.scColor.g, gameManager.scColor.b + colorModificator * (currentAdvancement - 1)) + lowGrayColor;
            descriptionText.color = new Color(gameManager.scColor.r, gameManager.scColor.g, gameManager.scColor.b + colorModificator * (currentAdvancement - 1));
        }


        if (name == "Portée")
        {
            priceText.text = $"{gameManager.rangeCardPrice}";
            SetImage(0, 13);
            descriptionText.text = $"+{gameManager.playerStatsMultiplier}% de Portée\n\nPermet de tirer plus loin";
            // This script never sets interactable back to true or resets the red price color, so
            // an unaffordable card stays disabled for its lifetime.
            if (player.coinsNumber < gameManager.rangeCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.rangeAdvancement;
        }
        if (name == "Dégâts")
        {
            priceText.text = $"{gameManager.damageCardPrice}";
            SetImage(1, 40);
            descriptionText.text = $"+{gameManager.playerStatsMultiplier}% de Dégât à Distance\n\nPermet de faire plus de dégâts avec les projectiles";
            if (player.coinsNumber <gameManager.damageCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.damageAdvancement;
        }
        if (name == "Cadence de Tir")
        {
            priceText.text = $"{gameManager.fireRateCardPrice}";
            SetImage(2, 15);
            descriptionText.text = $"+{gameManager.playerStatsMultiplier}% de Cadence de Tir\n\nPermet de tirer à un plus haut débit";
            if (player.coinsNumber < gameManager.fireRateCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.fireRateAdvancement;
        }
        if (name == "Cooldown du Dash")
        {
            priceText.text = $"{gameManager.dashCouldownCardPrice}";
            SetImage(10, 20);
            descriptionText.text = $"-{gameManager.playerStatsMultiplier}% de Cooldown du Dash\n\nPermet de Dasher plus souvent";
            if (player.coinsNumber < gameManager.dashCouldownCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.dashCouldownAdvancement;
        }
        if (name == "Vitesse des Projectiles")
        {
            priceText.text = $"{gameManager.bulletSpeedCardPrice}";
            SetImage(3, 35);
            descriptionText.text = $"+{(float)System.Math.Round(gameManager.playerStatsMultiplier * 1.33f, 0)}% de Vitesse des Projectiles" +
                $"\n\nPermet d'accélérer la vitesse de déplacement des projectiles";
            if (player.coinsNumber < gameManager.bulletSpeedCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.bulletSpeedAdvancement;
        }
        if (name == "Vitesse")
        {
            priceText.text = $"{gameManager.speedCardPrice}";
            SetImage(4, 18);
            descriptionText.text = $"+{System.Math.Round(gameManager.playerStatsMultiplier * 0.66f, 0)}% de Vitesse\n\nPermet de se déplacer plus rapidement";
            if (player.coinsNumber < gameManager.speedCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.speedAdvancement;
        }
        if (name == "Vie")
        {
            priceText.text = $"{gameManager.healthCardPrice}";
            SetImage(5, 32);
            descriptionText.text = $"+{gameManager.playerHealthMultiplier} Point de Vie\n\nPermet d'encaisser plus de dégâts";
            if (player.coinsNumber < gameManager.healthCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.healthAdvancement;
        }
        if (name == "Régénération")
        {
            priceText.text = $"{gameManager.regenerationCardPrice}";
            SetImage(6, 20);
            descriptionText.text = $"+{gameManager.playerStatsMultiplier}% de Régénération\n\nPermet de régénerer la vie plus rapidement";
            if (player.coinsNumber < gameManager.regenerationCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.regenerationAdvancement;
        }
        if (name == "Tir Triple")
        {
            priceText.text = $"{gameManager.tripleShotCardPrice}";
            SetImage(7, 15);
            descriptionText.text = $"\nPermet de tirer trois projectiles en même temps mais diminue de 50% la cadence de tir";
            if (player.coinsNumber < gameManager.tripleShotCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.tripleShotAdvancement;
        }
        if (name == "Tir Explosif")
        {
            priceText.text = $"{gameManager.explosiveShotCardPrice}";
            SetImage(8, 7);
            descriptionText.text = $"+{gameManager.playerAdvancedStatsMultiplier}% de chances qu'un projectile exploses au contact d'un obstacle";
            if (player.coinsNumber < gameManager.explosiveShotCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.explosiveShotAdvancement;
        }
        if (name == "Tir Transperçant")
        {
            priceText.text = $"{gameManager.piercingShotCardPrice}";
            SetImage(9, 25);
            // The displayed number of enemies is one more than the manager's pierce multiplier.
            descriptionText.text = $"+{gameManager.playerAdvancedStatsMultiplier}% de chances qu'un projectile transperce {gameManager.playerPierceableTargetsNumberMultiplier + 1} ennemi";
            if (player.coinsNumber < gameManager.piercingShotCardPrice)
            {
                priceText.color = gameManager.redColor;
                button.interactable = false;
            }
            currentAdvancement = gameManager.piercingShotAdvancement;
        }
    }

    /// <summary>
    /// Picks the sprite by index into spriteArray and applies the same scale to x and y.
    /// </summary>
    private void SetImage(int arrayIndice, float scale)
    {
        imageSpriteRenderer.sprite = spriteArray[arrayIndice];
        // UnityEngine is written out because the imported System.Numerics also defines a Vector3.
        // The z scale is 0.
        cardImage.transform.localScale = new UnityEngine.Vector3(scale, scale, 0);
    }



    /// <summary>
    /// Greedy conversion that walks the value table from largest to smallest, appending a symbol
    /// whenever it still fits and otherwise moving on. For example, 14 takes X, then V does not fit
    /// the remaining 4, so IV does, giving "XIV". Zero or a negative value returns an empty string.
    /// It expects a whole number, which the integer advancement counters provide.
    /// </summary>
    private string ConvertIntToRoman(float num)
    {
        // The romans and values tables are parallel and must stay in the same order, with
        // subtractive pairs such as CM placed between their neighbours.
        string[] romans =
        {
            "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I"
        };

        int[] values =
        {
            1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1
        };



        List<string> listNum = new List<string>();

        int counter = 0;
        while (num > 0)
        {
            if (num - values[counter] >= 0)
            {
                listNum.Add(romans[counter]);
                num -= values[counter];
            }
            else
                counter++;
        }
        // Joins the collected symbols in the order they were added, largest first.
        return string.Join("", listNum);
    }
}
