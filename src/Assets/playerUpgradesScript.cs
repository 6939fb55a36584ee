/*
 * Runs the level-up card screen. While canUpgrade is set, it freezes time and, once per hand,
 * spawns three upgrade card buttons with distinct names on the canvas. A paid reroll destroys the
 * cards and clears hasInstanced so that the next Update deals a new hand, and the reroll price
 * doubles each time. ResumeFromUpgrades destroys any cards, raises the base reroll price, resets
 * the current price to it, and restores time. The reroll button is disabled whenever the player's
 * coins are below the price.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class playerUpgradesScript : MonoBehaviour
{
    int randomNumber;
   
    public GameObject SelectUpgradesText, statsMenue;
    public Button randomisationButton, upgradeCard;
    public Text randomisationPriceText;
    public PlayerScript player;
    public GameManagerScript gameManager;
    public Canvas canvas;
    public List<string> cardNameList;
    List<int> lastRandomNumberList;

    public bool canUpgrade;
    public bool hasInstanced = false;
    void Start()
    {
        // Index 0 is a placeholder that is never drawn, because the draw below starts at 1. Each
        // real name appears twice, so there are 16 drawable entries.
        cardNameList = new List<string> { "termeQuiPue",
            "Portée", "Dégâts", "Cadence de Tir", "Vitesse des Projectiles", "Vitesse", "Vie", "Régénération", "Cooldown du Dash",
            "Portée", "Dégâts", "Cadence de Tir", "Vitesse des Projectiles", "Vitesse", "Vie", "Régénération", "Cooldown du Dash"};
        lastRandomNumberList = new List<int> { 0, 0, 0 };
    }

    void Update()
    {
        if (canUpgrade)
        {
            Time.timeScale = 0;
            if (!hasInstanced)
            {
                hasInstanced=true;
                SelectUpgradesText.SetActive(true);
                statsMenue.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    do
                    {
                        // Random.Range with int bounds excludes Count. Rejecting names equal to
                        // earlier picks keeps the three cards distinct: slot 0 compares against
                        // index 0, which is never drawn, slot 1 against the first pick, and slot 2
                        // against both.
                        randomNumber = Random.Range(1, cardNameList.Count);
                    } while (cardNameList[randomNumber] == cardNameList[lastRandomNumberList[0]] || cardNameList[randomNumber] == cardNameList[lastRandomNumberList[1]]);
                    lastRandomNumberList[i] = randomNumber;
                    // Cards are spaced 4.3 apart, at x = -6.55, -2.25 and 2.05.
                    Button newButton = Instantiate(upgradeCard, new Vector3(4.3f * i - 6.55f, .2f, 0), transform.rotation, canvas.transform);
                    newButton.name = cardNameList[randomNumber];
                }
                // Cleared so that the next hand starts with no excluded names.
                lastRandomNumberList = new List<int> { 0, 0, 0 };
            }
            
        }
        randomisationPriceText.text = System.Math.Round(gameManager.randomisationButtonPrice,0).ToString();
        if(player.coinsNumber < gameManager.randomisationButtonPrice)
        {
            randomisationPriceText.color = gameManager.redColor;
            randomisationButton.interactable = false;
        }
        else
        {
            randomisationPriceText.color = gameManager.saColor;
            randomisationButton.interactable = true;
        }
        // Once no tagged card exists, the next Update with canUpgrade set deals a new hand.
        if(GameObject.FindGameObjectsWithTag("upgradeCard").Length == 0)
        {
            hasInstanced = false;
        }
    }
    public void ResumeFromUpgrades()
    {
        canUpgrade = false;
        hasInstanced = false;
        randomisationButton.interactable = true;
        randomisationPriceText.color = gameManager.saColor;
        // For example, base 10, priceMultiplier 1.5 and randomisationMinus 0.2 give 13, which also
        // becomes the current reroll price.
        gameManager.secondBaseRandomisationButtonPrice = gameManager.secondBaseRandomisationButtonPrice * (gameManager.priceMultiplier - gameManager.randomisationMinus);
        gameManager.randomisationButtonPrice = gameManager.secondBaseRandomisationButtonPrice;
        if (GameObject.FindGameObjectsWithTag("upgradeCard").Length != 0)
        {
            foreach (GameObject oldCard in GameObject.FindGameObjectsWithTag("upgradeCard"))
            {
                Destroy(oldCard);
            }
        }
        Time.timeScale = 1;
        SelectUpgradesText.SetActive(false);
        statsMenue.SetActive(false);
    }

    public void Randomisation()
    {
        hasInstanced = false;
        // The rounded price is deducted, matching the figure shown on the button.
        player.coinsNumber -= (float)System.Math.Round(gameManager.randomisationButtonPrice, 0);
        gameManager.randomisationButtonPrice *= 2;
        if (GameObject.FindGameObjectsWithTag("upgradeCard").Length != 0)
        {
            foreach (GameObject oldCard in GameObject.FindGameObjectsWithTag("upgradeCard"))
            {
                Destroy(oldCard);
            }
        }
    }
}
