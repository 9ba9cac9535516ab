/*
 * Developer-only panel of test actions: toggling its grid, showing ads through
 * ServicesMediator.Ads, flipping the no-ads and analytics flags, opening pop-up messages, granting
 * coins or stars, switching language, playing the coin animation, wiping PlayerPrefs and stepping
 * the unlocked recipe level. Start destroys the object unless AppConfig.devMode is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DebugPanel : MonoBehaviour
{
    private static StorageManager.Currencies Currency;
    public Sprite testImage;

    public GameObject grid;
    void Start()
    {
        if (!AppConfig.devMode)
        {
            Destroy(this.gameObject);
        }

    }

    public void ShowOrHideBanner()
    {
        if (!grid.gameObject.activeSelf)
        {
            grid.gameObject.SetActive(true);
        }
        else
        {
            grid.gameObject.SetActive(false);
        }
    }
    public void ShowBanner()
    {
        ServicesMediator.Ads.ShowBanner();

    }

    public void HideBanner()
    {
        ServicesMediator.Ads.HideBanner();
    }

    public void ShowInterstitial()
    {
        ServicesMediator.Ads.ShowInterstitial();
    }

    public void ShowRewardedVideo()
    {
        // The rewarded video is requested with the enum name of FreeCoinsForVideo as its reward
        // string.
        ServicesMediator.Ads.ShowRewardedVideo(StorageManager.RewardTypes.FreeCoinsForVideo.ToString());
    }

    /// <summary>
    /// Enabling ads means clearing the NoAdsEnabled flag.
    /// </summary>
    public void EnableAds()
    {
        UserManager.NoAdsEnabled = false;
    }

    public void DisableAds()
    {
        UserManager.NoAdsEnabled = true;
    }

    public void ShowMessageWithouthImage()
    {
        PopUpMessageManager.OpenMessagePanel(false, LanguageManager.GetString("message1"));
    }
    public void ShowMessageWithImage()
    {
        PopUpMessageManager.OpenMessagePanel(true, LanguageManager.GetString("message2"), testImage);
    }

    public void CheatCoins(int i)
    {
        StorageManager.AddCurrency(StorageManager.Currencies.Coins, i);
    }

    public void CheatStars(int i)
    {
        StorageManager.AddCurrency(StorageManager.Currencies.Stars, i);
    }

    public void ChangeToSpanish()
    {
        LanguageManager.SetLanguage(LanguageManager.Languages.Spanish);
    }

    public void ChangeToEnglish()
    {
        LanguageManager.SetLanguage(LanguageManager.Languages.English);
    }

    public void TestCoinParticlesAnimation()
    {
        // The menu controller is used when present, otherwise the game controller's view.
        if (MenuController.instance != null)
        {
            MenuController.instance.GenerateFloatingCoinsToCurrencyIcon(50, this.transform.position);
        }
        else if (GameController.instance != null)
        {
            GameController.instance.viewController.GenerateRandomScreenFloatingCoinsToCurrencyIcon(50);
        }
    }
    public void DeleteAllPlayerPrefs()
    {
        // Removes every PlayerPrefs key, including firstStarCollected, which PanelExtraWords sets.
        PlayerPrefs.DeleteAll();
    }

    public void SubstractCurrentRecipeLevel()
    {
        // Mathf.Max keeps the level at 0 or above; IncreaseCurrentRecipeLevel has no upper bound.
        UserManager.LastRecipeLevelUnlocked = Mathf.Max(UserManager.LastRecipeLevelUnlocked-1, 0);
        Debug.Log("Current Recipe Level :"+ UserManager.LastRecipeLevelUnlocked);
    }
    public void IncreaseCurrentRecipeLevel()
    {
        UserManager.LastRecipeLevelUnlocked = UserManager.LastRecipeLevelUnlocked+1;
        Debug.Log("Current Recipe Level :" + UserManager.LastRecipeLevelUnlocked);
    }

    public void DisableAnalytics()
    {
        Debug.Log("Analytics Disabled");
        AppConfig.disableAnalytics = true;
    }

    public void EnableAnalytics()
    {
        Debug.Log("Analytics Enabled");
        AppConfig.disableAnalytics = false;
    }
}
