/*
 * Runs the flower-pot screen. Start registers the instance, hides the pot panel, loads every
 * MetaFlower asset from Resources, numbers the pots and ties the currency labels to StorageManager
 * changes. OnDestroy removes that subscription. OpenPanelPot stores the chosen pot as
 * currentPotFocused, and Reduce30Min and SkipToRewardPhase act on that stored pot, so they expect
 * the panel to have been opened first. Flowers are found as flowersInfo[flowerId - 1], so an id of
 * 0 means an empty pot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Data;

public class MetaGameController : MonoBehaviour
{

    public enum MetaGameElements
    {
        Seeds,
        Fertiliser,
        Water
    }

    public static MetaGameController instance;

    public Text starsText;
    public Text coinsText;

    public MetaGameFlowerPot[] flowerPots;


    public GameObject panelPot;

    public GameObject subPanelEmptyPot;
    public GameObject subPanelFlowerDetail;

    public GameObject panelSeedInfo;

    public GameObject seedEntryPrefab;
    public Transform seedEntryParent;

    MetaGameFlowerPot currentPotFocused;

    public Text namePot;
    public Text priceFertilizer;
    public Image ImagePot;
    public Image imagePotFlower;

    /// <summary>
    /// A pot's flower is looked up at index flowerId - 1, so the order of this list decides which
    /// asset each stored id refers to.
    /// </summary>
    public List<MetaFlower> flowersInfo;

    private void Start()
    {
        instance = this;
        ClosePanelPot();

        InitializeFlowersInfo();
        InitializePots();

        UpdateMetaCurrencyUI();
        // The event is static, so the handler is removed in OnDestroy to stop calls on a destroyed
        // controller.
        StorageManager.OnChangeResources += UpdateMetaCurrencyUI;
    }

    public void OnDestroy()
    {
        StorageManager.OnChangeResources -= UpdateMetaCurrencyUI;
    }

    public void InitializeFlowersInfo()
    {
        var arrLoaded = Resources.LoadAll("ScriptableObjects/Flowers", typeof(MetaFlower));
        // Cleared first, so repeated calls replace any existing entries instead of adding
        // duplicates.
        flowersInfo.Clear();
        foreach (var item in arrLoaded)
        {
            flowersInfo.Add((MetaFlower)item);
        }
    }

    private void InitializePots()
    {
        // Pots receive 1-based ids in array order, matching the 1-based file numbering and the id
        // - 1 indexing in MetaGameFlowerPotDataManager.
        int counter = 1;

        foreach (MetaGameFlowerPot pot in flowerPots)
        {
            pot.Initialize(counter);
            counter++;
        }
    }

    public void UpdateMetaCurrencyUI()
    {
        starsText.text = CustomUtils.GetIntFormated(StorageManager.GetCurrency(StorageManager.Currencies.Stars));
        coinsText.text = CustomUtils.GetIntFormated(StorageManager.GetCurrency(StorageManager.Currencies.Coins));
    }

    public void OpenHome()
    {
        SceneManager.LoadScene("MainMenu");
    }


    public void OpenPanelPot(MetaGameFlowerPot pot)
    {
        if(pot == null)
        {
            return;
        }
        currentPotFocused = pot;


        subPanelEmptyPot.SetActive(false);
        subPanelFlowerDetail.SetActive(false);
        // A pot with flowerId 0, or one in the Idle action, gets the seed list. Any other pot
        // shows the detail view of its flower.
        if (pot.flowerSetup.flowerId == 0 || pot.flowerSetup.currentAction == MetaGameFlowerPot.FlowerPotActions.Idle)
        {
            subPanelEmptyPot.SetActive(true);

            // Old entries are removed before one seed entry is built per flower asset.
            CustomUtils.RemoveAllChilds(seedEntryParent);
            foreach (MetaFlower flower in flowersInfo)
            {
                GameObject seedEntyInstance = Instantiate(seedEntryPrefab, seedEntryParent);
                seedEntyInstance.GetComponent<SeedEntry>().Initialize(flower, pot);
            }

            
        }
        else
        {
            subPanelFlowerDetail.SetActive(true);
            namePot.text = flowersInfo[currentPotFocused.flowerSetup.flowerId - 1].flowerName;
            ImagePot.sprite = currentPotFocused.imagePot.sprite;
            // The growth level is clamped into the sprite list. For example, with 4 sprites, level
            // 5 gives index 4, clamped to 3, and level 0 gives -1, clamped to 0.
            imagePotFlower.sprite = flowersInfo[currentPotFocused.flowerSetup.flowerId - 1].growthSprites[Mathf.Clamp(currentPotFocused.flowerSetup.growthLevel - 1, 0, flowersInfo[currentPotFocused.flowerSetup.flowerId - 1].growthSprites.Count - 1)];
            priceFertilizer.text = "X" + flowersInfo[currentPotFocused.flowerSetup.flowerId - 1].priceFertilizer.ToString();
        }
        panelPot.SetActive(true);
    }

    public void OpenPanelSeedInfo(MetaFlower flower, MetaGameFlowerPot pot)
    {
        panelSeedInfo.SetActive(true);
        panelSeedInfo.GetComponent<PanelSeedInfo>().Initialize(flower, pot);
    }

    public void ClosePanelPot()
    {
        panelPot.SetActive(false);
        subPanelEmptyPot.SetActive(false);
        subPanelFlowerDetail.SetActive(false);
    }

    public void AddMoreStars()
    {
        StorageManager.AddCurrency(StorageManager.Currencies.Stars, 1);
    }


    public Sprite imageTutorial;


    public Sprite spritePopUpStars;


    public void WatchVideoToReduce30Min()
    {
        // Only starts the rewarded video; the time reduction is not applied here.
        AdsManager.ShowRewardedVideo(AdsManager.RewardTypes.MetaGameSkipGrowing);
    }

    /// <summary>
    /// Moves the upgrade time 30 minutes earlier and cancels both pending notifications for this
    /// pot. A new notification is scheduled only if the new time is still in the future. For
    /// example, a pot due in 45 minutes gets one for 15 minutes, while one due in 20 minutes gets
    /// none.
    /// </summary>
    public void Reduce30Min()
    {
        DateTime updatedDate = currentPotFocused.flowerSetup.timeForUpgrade;
        currentPotFocused.flowerSetup.timeForUpgrade = updatedDate.AddMinutes(-30d);
        LocalNotificationsManager.CancelNotification((int)NotificationId.FlowerWater + currentPotFocused.potId);
        LocalNotificationsManager.CancelNotification((int)NotificationId.FlowerHarvest + currentPotFocused.potId);

        if (DateTime.Now < currentPotFocused.flowerSetup.timeForUpgrade)
        {
            double minutesDurationToWater = (currentPotFocused.flowerSetup.timeForUpgrade - DateTime.Now).TotalMinutes;
            // Below growth level 4 the pot's next step is watering; from level 4 on, the message
            // is about harvest.
            if (currentPotFocused.flowerSetup.growthLevel < 4)
            {
                Debug.Log("Notifications: water");
                // notification for water
                LocalNotificationsManager.CreateLocalNotification((int)NotificationId.FlowerWater + currentPotFocused.potId, minutesDurationToWater, "Your plant needs watering!", string.Empty);
            }
            else
            {
                Debug.Log("Notifications: harvest");
                LocalNotificationsManager.CreateLocalNotification((int)NotificationId.FlowerWater + currentPotFocused.potId, minutesDurationToWater, "Your plant is ready for harvest!", string.Empty);

            }
        }

        currentPotFocused.Save();
        ClosePanelPot();
    }

    /// <summary>
    /// ConsumeCurrency decides the outcome. On success the pot jumps to the Reward action at growth
    /// level 5 and is saved, and its notifications are cancelled. On failure nothing changes apart
    /// from the sound and the message.
    /// </summary>
    public void SkipToRewardPhase()
    {
        //======= BUY FERTILIZER
        if (StorageManager.ConsumeCurrency(StorageManager.Currencies.Stars,
            flowersInfo[currentPotFocused.flowerSetup.flowerId - 1].priceFertilizer))
        {
            currentPotFocused.flowerSetup.currentAction = MetaGameFlowerPot.FlowerPotActions.Reward;
            currentPotFocused.flowerSetup.growthLevel = 5;
            currentPotFocused.UpdateUI();
            currentPotFocused.Save();

            LocalNotificationsManager.CancelNotification((int)NotificationId.FlowerWater + currentPotFocused.potId);
            LocalNotificationsManager.CancelNotification((int)NotificationId.FlowerHarvest + currentPotFocused.potId);

            ClosePanelPot();
        }
        else
        {
            AudioManager.PlaySound("Wrong_A_Ui_Sfx");
            PopUpMessageManager.OpenMessagePanel(true, "You don't have enough stars. Play more levels and daily challenges to get more.", spritePopUpStars, null, PanelMessage.MessageType.Normal);
            Debug.Log("Not enough stars");
        }

    }
}
