/*
 * Runs one flower pot of the garden meta-game: a planted seed grows on real-time timers, needs
 * watering between stages, and pays coins when harvested. Each pot takes its FlowerClass record
 * from MetaGameFlowerPotDataManager by its 1-based potId and writes it back through Save after
 * changes made in FlowerAction. CountTimer repeats every second while the pot is enabled and moves
 * Growing pots to WaterLvlUp or Reward once timeForUpgrade has passed. FlowerAction handles taps
 * for watering and harvesting, and UpdateUI shows the buttons and growth sprite for the current
 * state. Planting happens in PanelSeedInfo.BuySeed, which fills in this record and saves it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Data;


public class MetaGameFlowerPot : MonoBehaviour {


    [System.Serializable]
    public enum FlowerPotActions
    {
        Idle,
        Growing,
        WaterLvlUp,
        Reward
    }

    /// <summary>
    /// Saved state of one pot. flowerId is a 1-based index into
    /// MetaGameController.instance.flowersInfo, with 0 meaning empty. growthLevel runs from 1 at
    /// planting to 5 when ready to harvest, and timesClaimed counts harvests of the current flower.
    /// </summary>
    [System.Serializable]
    public class FlowerClass {
        public int growthLevel;
        public int flowerId;
        public int timesClaimed;
        public FlowerPotActions currentAction;
        public CustomUtils.JsonDateTime timeForUpgrade;
    }

    public int potId;
    public Image flowerSprite;
    public Image imagePot;
    public Text flowerTimerText;
    public Text flowerStatusDebugText;
    public GameObject iconReward;
    public GameObject buttonLvl;
    public GameObject buttonReward;

    private bool isInitialized;
    public FlowerClass flowerSetup;




    public void Initialize(int _potId)
    {
        potId = _potId;
        // potId starts at 1, so pot 1 reads entry 0. A null entry becomes an empty Idle pot.
        flowerSetup = MetaGameFlowerPotDataManager.flowerPotsData[potId - 1];

        if(flowerSetup == null)
        {
            flowerSetup = new FlowerClass();
        }

        UpdateUI();
        // Set last so that CountTimer, which may already be running from OnEnable, skips pots
        // whose data is not loaded yet.
        isInitialized = true;
    }

    private void OnEnable()
    {
        // Cancelling first keeps a single repeating timer when the pot is enabled more than once.
        CancelInvoke("CountTimer");
        InvokeRepeating("CountTimer", 0.1f, 1);
    }


    public void Save()
    {
        MetaGameFlowerPotDataManager.SaveData(flowerSetup, potId);
    }


    public void UpdateUI()
    {
        // Both buttons start hidden, and each state below re-enables only its own.
        buttonLvl.SetActive(false);
        buttonReward.SetActive(false);

        if (AppConfig.devMode)
        {
            if (flowerSetup.growthLevel > 0)
                flowerStatusDebugText.text = flowerSetup.growthLevel.ToString();
            else
                flowerStatusDebugText.text = string.Empty;
        }
        else {
            flowerStatusDebugText.text = string.Empty;
        }


        if (flowerSetup.currentAction == FlowerPotActions.Idle)
        {
            flowerTimerText.text = string.Empty;
            iconReward.SetActive(false);
        }

        if (flowerSetup.currentAction == FlowerPotActions.Growing)
        {
            iconReward.SetActive(false);
        }

        if (flowerSetup.currentAction == FlowerPotActions.WaterLvlUp)
        {
            flowerTimerText.text =  string.Empty;
            buttonLvl.SetActive(true);
        }

        if (flowerSetup.currentAction == FlowerPotActions.Reward)
        {
            flowerTimerText.text = string.Empty;
            iconReward.SetActive(true);
            buttonReward.SetActive(true);
        }


        if(flowerSetup.flowerId == 0 || flowerSetup.currentAction == FlowerPotActions.Idle)
        {
            flowerSprite.sprite = null;
            flowerSprite.color = new Color(1, 1, 1, 0);
        }
        else
        {
            // flowersInfo is 0-based while flowerId is 1-based. The sprite index is growthLevel -
            // 1 clamped to the list, e.g. level 5 with five sprites uses index 4.
            flowerSprite.sprite = MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].growthSprites[Mathf.Clamp(flowerSetup.growthLevel - 1,0,MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].growthSprites.Count - 1)];
            flowerSprite.color = new Color(1, 1, 1, 1);
        }

    }

	public void CountTimer()
    {
        if (!isInitialized)
            return;

        if (flowerSetup.currentAction == FlowerPotActions.Idle)
        {
            flowerTimerText.text = "Empty";
        }
        else if (flowerSetup.currentAction == FlowerPotActions.Growing)
        {



            // Each part of the remaining TimeSpan except seconds is shown only when positive, e.g.
            // 1 day, 2 hours, 0 minutes and 5 seconds reads "1d 2h 5s".
            int dd = (flowerSetup.timeForUpgrade - System.DateTime.Now).Days;
            int hh = (flowerSetup.timeForUpgrade - System.DateTime.Now).Hours;
            int mi = (flowerSetup.timeForUpgrade - System.DateTime.Now).Minutes;
            int ss = (flowerSetup.timeForUpgrade - System.DateTime.Now).Seconds;
            flowerTimerText.text = string.Empty;
            if (dd > 0)
                flowerTimerText.text += dd + "d ";
            if (hh > 0)
                flowerTimerText.text += hh + "h ";
            if (mi > 0)
                flowerTimerText.text += mi + "m ";
            flowerTimerText.text += ss.ToString() + "s";


            // A level of 4 or more means the last growing stage has ended, so the flower is set to
            // 5 and becomes harvestable; lower levels wait for watering. From planting at level 1,
            // this takes three waterings: to 2, 3 and 4.
            if (System.DateTime.Now > flowerSetup.timeForUpgrade)
            {
                if(flowerSetup.growthLevel >= 4)
                {
                    flowerSetup.growthLevel = 5;
                    flowerSetup.currentAction = FlowerPotActions.Reward;
                }
                else
                {
                    flowerSetup.currentAction = FlowerPotActions.WaterLvlUp;
                }
                   
            }

            UpdateUI();
        }
    }




    public void FlowerAction()
    {
        // Watering advances one stage and starts the next timer of totalMinutes.
        if (flowerSetup.currentAction == FlowerPotActions.WaterLvlUp)
        {
            AudioManager.PlaySound("BleepButton_Ui_Sfx");
            flowerSetup.growthLevel++;
            flowerSetup.currentAction = FlowerPotActions.Growing;
            flowerSetup.timeForUpgrade = System.DateTime.Now.AddMinutes(MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].totalMinutes);
            Save();
            UpdateUI();

            AnalyticsManager.ReportEvent("MetaGameWateredPlant", "seedType", MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].flowerName);


            // The notification uses the same delay as the new timer: below level 4 it asks for
            // water, and at level 4 it announces the harvest.
            if(flowerSetup.growthLevel < 4)
            {
                Debug.Log("Notifications: water");
                // Adding potId to the base id gives each pot its own notification id.
                LocalNotificationsManager.CreateLocalNotification((int)NotificationId.FlowerWater + potId, MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].totalMinutes,
                  "Your plant needs watering!", string.Empty);
            }
            else
            {
                Debug.Log("Notifications: harvest");
                LocalNotificationsManager.CreateLocalNotification((int)NotificationId.FlowerHarvest + potId, MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].totalMinutes,
                 "Your plant is ready for harvest!", string.Empty);
            }

        }
        else if(flowerSetup.currentAction == FlowerPotActions.Reward)
        {
            AudioManager.PlaySound("Claim");

            AnalyticsManager.ReportEvent("MetaGamePlantClaimed", "seedType", MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].flowerName);


            flowerSetup.timesClaimed++;

            // Balances are stored before the reward is added, so the currency animation counts up
            // from the old totals.
            MenuController.instance.fakeCurrencyValueCoins = StorageManager.GetCurrency(StorageManager.Currencies.Coins);
            MenuController.instance.fakeCurrencyValueStars = StorageManager.GetCurrency(StorageManager.Currencies.Stars);
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].reward);
            MenuController.instance.StartCurrencyAnimation();

            MenuController.instance.GenerateFloatingCoinsToCurrencyIcon(MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].reward, this.transform.position);

            // Once-only flowers, and flowers claimed maxTimes times, reset the pot to empty; e.g.
            // with maxTimes 3, the third claim clears it.
            if (MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].typeReward == MetaFlower.TypeReward.Once || flowerSetup.timesClaimed >= MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].maxTimes) {
                flowerSetup.growthLevel = 0;
                flowerSetup.currentAction = FlowerPotActions.Idle;
                flowerSetup.flowerId = 0;
                flowerSetup.timesClaimed = 0;
                Save();
            }
            else
            {
                // Repeating flowers stay at level 5 and grow again for
                // timeBetweenRewardsInMinutes. When that time passes, CountTimer sees level 4 or
                // more and returns them to Reward.
                flowerSetup.growthLevel = 5;
                flowerSetup.currentAction = FlowerPotActions.Growing;
                flowerSetup.timeForUpgrade = System.DateTime.Now.AddMinutes(MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].timeBetweenRewardsInMinutes);
                Save();


                LocalNotificationsManager.CreateLocalNotification((int)NotificationId.FlowerHarvest + potId, MetaGameController.instance.flowersInfo[flowerSetup.flowerId - 1].timeBetweenRewardsInMinutes,
                 "Your plant is ready for harvest!", string.Empty);
            }
            UpdateUI();
        }
        else
        {
            // Idle and Growing pots open the pot panel instead.
            MetaGameController.instance.OpenPanelPot(this);
            AudioManager.PlaySound("Apple1");
        }
    }



}
