/*
 * Shows a seed's details for a chosen pot and plants the seed when the player pays stars.
 * Initialize keeps the flower and the pot, and takes the flower id from the flower's name. BuySeed
 * then writes the new growing state straight into the pot's FlowerClass, refreshes and saves the
 * pot, and closes both panels.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class PanelSeedInfo : MonoBehaviour {

    public MetaFlower flower;


    MetaGameFlowerPot pot;

    public Image flowerPreview;
    public Text textName;
    public Text textTime;
    public Text textReward;
    public Text textFlowerPrice;

    int flowerId;
    public Sprite spritePopUpStars;

    public void Initialize(MetaFlower flowerParam, MetaGameFlowerPot _pot)
    {
        flower = flowerParam;
        pot = _pot;

        // flower.name is read as the 1-based number used to index flowersInfo; if parsing fails,
        // flowerId becomes 0.
        int.TryParse(flower.name, out flowerId);

        UpdateUI();
    }

    public void UpdateUI()
    {
        // Index 4 is the fifth sprite, the one the pot shows at growth level 5.
        flowerPreview.sprite = MetaGameController.instance.flowersInfo[flowerId - 1].growthSprites[4];

        textFlowerPrice.text = "x" + flower.price;

        textName.text = flower.flowerName;

        if(flower.typeReward == MetaFlower.TypeReward.Once)
        {
            textReward.text =  flower.reward.ToString();
        }
        else
        {
            // Repeating rewards show the claim count, e.g. reward 50 and maxTimes 3 give "50
            // (x3)".
            textReward.text = flower.reward.ToString() + " (x" + flower.maxTimes + ")"; 
        }

        textTime.text = CustomUtils.GetTimeRemainingFromMinutes(flower.totalMinutes);
    }



    public void BuySeed()
    {

        // Planting happens only when ConsumeCurrency returns true. The pot then starts Growing at
        // level 1 with a timer of totalMinutes.
        if (StorageManager.ConsumeCurrency(StorageManager.Currencies.Stars, flower.price))
        {


            int.TryParse(flower.name, out pot.flowerSetup.flowerId);
            pot.flowerSetup.currentAction = MetaGameFlowerPot.FlowerPotActions.Growing;
            pot.flowerSetup.growthLevel = 1;
            pot.flowerSetup.timeForUpgrade = System.DateTime.Now.AddMinutes(flower.totalMinutes);
            pot.UpdateUI();
            pot.Save();

            MetaGameController.instance.ClosePanelPot();
            ClosePanel();



            AnalyticsManager.ReportEvent("MetaGameSeedPlanted", "seedType", flower.flowerName);
            // The int overload of Random.Range excludes 4, so one of CheerMessage1 to
            // CheerMessage3 plays.
            AudioManager.PlaySound("CheerMessage" + UnityEngine.Random.Range(1, 4));
            PlayerPrefs.SetInt("DidSpentStars", 1);
        }
        else
        {
            AudioManager.PlaySound("Wrong_A_Ui_Sfx");
            PopUpMessageManager.OpenMessagePanel(true, "You don't have enough stars. Play more levels and daily challenges to get more.", spritePopUpStars);
            Debug.Log("Not enough stars");
        }


    }

	public void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }


}
