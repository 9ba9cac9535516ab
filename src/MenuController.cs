/*
 * Drives the main menu scene. On Start it sets the static instance, loads the AppLoad scene if the
 * app was not preloaded, shows the main panel and fills the currency and user UI. It also starts a
 * server-time request whose reply decides the daily reward. Update eases the camera between two
 * fixed x positions, depending on whether the metagame panel is shown. Currency text follows
 * StorageManager.OnChangeResources and login state follows SocialManager.OnLogged, both subscribed
 * in OnEnable. The daily reward keeps its next due time, day and unclaimed flag in PlayerPrefs,
 * and schedules a reminder notification whenever the due time moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Data;

public class MenuController : MonoBehaviour
{
    public static MenuController instance;

    // Use this for initialization
    private void Start()
    {
        CustomUtils.CleanCache();
        //initialize variables
        instance = this;
        // Set to 1 so the deltaTime-driven camera easing and currency animation advance.
        Time.timeScale = 1f;

        if (!AppLoader.appPreLoaded)
        {
            // LoadScene takes effect on a later frame, so the rest of Start still runs.
            SceneManager.LoadScene("AppLoad");
        }

        //initialize UI
        OpenMainMenu();
        UpdateCurrencyUI();
        UpdateUserDataUI();

        StartCoroutine(GetServerTime());
        UpdateNotificationsToogleButton();
        UpdateToogleSoundButtons();
        UpdateDogButton();

        //comming from level complete screen
        if (GameController.regionCompletedWaitingForReward)
        {
            OpenPanelMetagame();
            GameController.regionCompletedWaitingForReward = false;
        }

        //initialize shop items
        if (!ShopManager.shopItemsInitialized && ShopManager.instance != null)
        {
            // Runs only while the shop flag is unset and a ShopManager instance exists.
            ShopManager.instance.InitializeItems();
        }

        // The unclaimed flag is read once, two seconds after Start.
        Invoke("UpdateDailyRewardButton", 2f);

        Debug.Log("Day of the week is :" + AppConfig.dayOfTheWeek);
        Debug.Log("The daily deal of today has " + AppConfig.DailyOfferDataProp.quantCoins + " coins and " + AppConfig.DailyOfferDataProp.quantStars + " stars.");

        //ads
        if (UserManager.NoAdsEnabled)
        {
            buttonNoAds.SetActive(false);
        }
        else
        {
            // Starts at once and repeats every 30 seconds; LoadBannerLoop skips the reload while
            // the shop panel exists.
            InvokeRepeating("LoadBannerLoop", 0f, 30f);
        }
    }

    void Update()
    {
        /********* MOVE CAMERA ********/
        if (panelMetagame.activeSelf)
        {
            // Lerping by deltaTime moves the camera a share of the remaining gap each frame,
            // toward x 95 for the metagame and x 60 otherwise; at 60 fps that is about one
            // sixtieth of the gap per frame.
            cameraGo.transform.position = Vector3.Lerp(cameraGo.transform.position, new Vector3(95f, 0f, -10f), Time.deltaTime);
        }
        else
        {
            cameraGo.transform.position = Vector3.Lerp(cameraGo.transform.position, new Vector3(60f, 0f, -10f), Time.deltaTime);
        }
    }

    void LoadBannerLoop()
    {
        if (PanelShop.instance == null)
        {
            AdsManager.ReloadAndShowBanner();
        }
    }

    public void OnEnable()
    {
        SocialManager.OnLogged += UpdateUserDataUI;
        StorageManager.OnChangeResources += UpdateCurrencyUI;
    }

    public void OnDisable()
    {
        SocialManager.OnLogged -= UpdateUserDataUI;
        StorageManager.OnChangeResources -= UpdateCurrencyUI;
        // Clears the flag so a running CurrencyAnimation loop ends.
        boolAnimationCurrency = false;
    }

    public void OnDestroy()
    {
        // Only OnLogged is removed again here; removing a handler that is not attached leaves the
        // event unchanged.
        SocialManager.OnLogged -= UpdateUserDataUI;
    }

    public void UpdateUserDataUI()
    {
        //update texts
        textUserName.text = UserManager.userName;
        userAvatar.sprite = UserManager.GetUserAvatar();

        //update login/logout buttons
        if (SocialManager.isLoggedIn)
        {
            buttonLoginOnFb.SetActive(false);
            buttonLogoutFromFb.SetActive(true);
        }
        else
        {
            buttonLoginOnFb.SetActive(true);
            buttonLogoutFromFb.SetActive(false);
        }
    }

    public void UpdateDailyRewardButton()
    {
        // The button shows only while the flag equals 1.
        if (PlayerPrefs.GetInt("UnclaimedDailyReward", 0) == 1)
        {
            dailyRewardButton.SetActive(true);
        }
        else
        {
            dailyRewardButton.SetActive(false);
        }
    }

    public void UpdateDogButton()
    {
        // The dog button hides once dog_enabled is 1.
        if (PlayerPrefs.GetInt("dog_enabled", 0) == 1)
        {
            dogButton.SetActive(false);
        }
        else
        {
            dogButton.SetActive(true);
        }
    }

    public void UpdateCurrencyUI()
    {
        // Clearing the flag means any resource change ends a running currency animation; that loop
        // then calls this method once more to show the final values.
        boolAnimationCurrency = false;
        textCurrencyStars.text = CustomUtils.GetIntFormated(StorageManager.GetCurrency(StorageManager.Currencies.Stars));
        textCurrencyCoins.text = CustomUtils.GetIntFormated(StorageManager.GetCurrency(StorageManager.Currencies.Coins));
    }

    /// <summary>
    /// Counts both currencies up from the fake values toward the stored ones. t grows by half of
    /// deltaTime each frame, so it reaches 1 after two seconds, and Mathf.Lerp clamps beyond that.
    /// For example, with coins going from 100 to 300, the text shows 200 after one second. The loop
    /// ends only when the flag is cleared.
    /// </summary>
    public IEnumerator CurrencyAnimation()
    {
        boolAnimationCurrency = true;

        var t = 0f;
        while (boolAnimationCurrency)
        {
            textCurrencyCoins.text = CustomUtils.GetIntFormated((int)Mathf.Lerp(fakeCurrencyValueCoins, StorageManager.GetCurrency(StorageManager.Currencies.Coins), t));
            textCurrencyStars.text = CustomUtils.GetIntFormated((int)Mathf.Lerp(fakeCurrencyValueStars, StorageManager.GetCurrency(StorageManager.Currencies.Stars), t));
            t += (Time.deltaTime / 2f);
            yield return new WaitForEndOfFrame();
        }

        UpdateCurrencyUI();
    }

    public void StartCurrencyAnimation()
    {
        StartCoroutine(CurrencyAnimation());
    }

    public void StopCurrencyAnimation()
    {
        boolAnimationCurrency = false;
    }

    private void HideAll()
    {
        panelMainMenu.SetActive(false);
        panelSettings.SetActive(false);
        panelMetagame.SetActive(false);
    }

    public void OpenMainMenu()
    {
        HideAll();
        panelMainMenu.SetActive(true);
    }

    /// <summary>
    /// Opens over the current panel without calling HideAll.
    /// </summary>
    public void OpenPanelSettings()
    {
        panelSettings.SetActive(true);
    }

    public void OpenPanelMetagame()
    {
        HideAll();
        panelMetagame.SetActive(true);

        //metagame tutorial
        if (PlayerPrefs.GetInt("MetaGameTutorial", 0) == 0)
        {
            PopUpMessageManager.OpenMessagePanel(true, string.Empty, imageTutorial, null, PanelMessage.MessageType.Normal);
            PlayerPrefs.SetInt("MetaGameTutorial", 1);
        }
    }

    public void OpenShop()
    {
        ShopManager.OpenShop();
    }

    public void LoadGameOnLevel(int levelId)
    {
        GameController.currentLevelNumber = levelId;
        SceneManager.LoadScene("Game");
    }

    public void LoadMapLevelSelector()
    {
        SceneManager.LoadScene("LevelSelector");
    }

    public void LoginWithFacebook()
    {
        SocialManager.LoginOnFacebook();
    }

    public void LogoutFromFacebook()
    {
        SocialManager.LogoutFromFacebook();
        UpdateUserDataUI();
    }

    public void OpenMoreGames()
    {
        // Every platform other than Android, the editor included, gets the App Store link.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
        }
        else
        {
            Application.OpenURL("https://itunes.apple.com/us/developer/example-developer/id0000000000");
        }
        AnalyticsManager.ReportEvent("OpenMoreGames", string.Empty, string.Empty);
    }

    public void OpenContactUs()
    {
        Application.OpenURL("http://www.studio.example");
        AnalyticsManager.ReportEvent("OpenContactUs", string.Empty, string.Empty);
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("http://studio.example/privacy-policy");
        AnalyticsManager.ReportEvent("OpenPrivacyPolicy", string.Empty, string.Empty);
    }

    public void SocialInviteFriends()
    {
        SocialManager.InviteFriends();
        AnalyticsManager.ReportEvent("SocialEvent", "eventType", "InviteFriendsFromMenu");
    }

    public void OpenDogMessagePanel()
    {
        PopUpMessageManager.OpenMessagePanel(true, "A special friend is waiting for you! Share our game or like our Facebook page and Poppy will join you in your Word Farm Adventures!", null, null, PanelMessage.MessageType.DogShare);
    }




    public void RateTheApp()
    {
        PlayerPrefs.SetInt("RateUs", 1);
        string url = "https://play.google.com/store/apps/details?id=com.example.wordfarm";
        // Only iPhone gets the App Store link; every other platform keeps the Play link.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = "https://itunes.apple.com/us/app/example-app/id0000000000";
        }

        Application.OpenURL(url);
        AnalyticsManager.ReportEvent("OpenRateUs", string.Empty, string.Empty);
    }

    #region Daily Reward
    /// <summary>
    /// lastDailyRewardTime holds the next due time. Before that time (negative diff) nothing
    /// happens. Once due, the panel opens and the due time moves 1440 minutes past server time. An
    /// unclaimed reward, or a diff of 1440 or more, first resets the day to 1. For example, with
    /// the reward due at 10:00, 11:00 the same day gives a diff of 60 and opens the panel. 11:00
    /// the next day gives 1500 and resets the day. On a first run with no key, only the due time is
    /// set.
    /// </summary>
    void CheckDailyReward(string serverTimeStr)
    {
        Debug.Log("Checking daily reward server time: " + serverTimeStr + " >> " + PlayerPrefs.GetString("lastDailyRewardTime", "no data"));

        DateTime serverTime;

        // devMode uses the device clock instead of the server text.
        if (AppConfig.devMode)
        {
            serverTime = DateTime.Now;
        }
        else
        {
            // DateTime.Parse throws if the reply text without OK is not a date.
            serverTime = DateTime.Parse(serverTimeStr);
        }
        
        if (PlayerPrefs.HasKey("lastDailyRewardTime"))
        {
            DateTime lastDailyRewardTime = DateTime.Parse(PlayerPrefs.GetString("lastDailyRewardTime"));

            TimeSpan diff = serverTime - lastDailyRewardTime;
            Debug.Log("Difference between dates: " + diff.TotalMinutes);

            if (diff.TotalMinutes >= 0)
            {
                if (PlayerPrefs.GetInt("UnclaimedDailyReward", 0) == 1)
                {
                    PlayerPrefs.SetInt("dailyRewardDay", 1);
                    PlayerPrefs.SetInt("UnclaimedDailyReward", 0);
                }

                // 1440 minutes is 24 hours past the due time.
                if (diff.TotalMinutes >= minutesForNextReward)
                {
                    PlayerPrefs.SetInt("dailyRewardDay", 1);
                    PlayerPrefs.SetInt("UnclaimedDailyReward", 0);
                }

                OpenPanelDailyReward();
                SetNextDailyRewardTime(serverTime);
            }

        }
        else
        {
            SetNextDailyRewardTime(serverTime);
        }
    }

    void SetNextDailyRewardTime(DateTime currentTime)
    {
        currentTime = currentTime.AddMinutes(minutesForNextReward);
        // DateTime.Parse reads this pattern back when the reward is next checked.
        string strDate = currentTime.ToString("yyyy-MM-d H:m:s");
        Debug.Log("Scheduling next reward at: " + strDate);
        PlayerPrefs.SetString("lastDailyRewardTime", strDate);

        // The same notification id is used for every daily reminder.
        LocalNotificationsManager.CreateLocalNotification((int)NotificationId.DailyReward, minutesForNextReward, "Your daily challenge is ready. Play now!", string.Empty);
    }

    /// <summary>
    /// Proceeds only without an error and with OK in the body. Every OK is stripped and the rest is
    /// parsed as the time. On failure, no daily check runs this session.
    /// </summary>
    IEnumerator GetServerTime()
    {
        string url = "http://studio.example/word-farm/get_time.php";
        using WWW www = new WWW(url);
        yield return www;
        if ((www.error == null) && (www.text.Contains("OK")))
        {
            CheckDailyReward(www.text.Replace("OK", string.Empty));
        }
    }

    public void OpenPanelDailyReward()
    {
        // Days below 7 give 25 coins per day, so day 3 gives 75 coins; day 7 and later give 3
        // stars.
        panelDailyReward.day = PlayerPrefs.GetInt("dailyRewardDay", 1);
        if (panelDailyReward.day < 7)
        {
            panelDailyReward.reward = 25 * panelDailyReward.day;
            panelDailyReward.typeReward = StorageManager.Currencies.Coins;
        }
        else
        {
            panelDailyReward.reward = 3;
            panelDailyReward.typeReward = StorageManager.Currencies.Stars;
        }
        panelDailyReward.gameObject.SetActive(true);
        AudioManager.PlaySound("Button_1");
    }
    #endregion

    #region Toogle Buttons
    public void UpdateToogleSoundButtons()
    {
        Debug.Log("Updating music and sound toogle buttons");
        // spritesToogle must hold at least two sprites: index 0 is shown for muted or off, and
        // index 1 for on.
        if (AudioManager.music_mute)
        {
            buttonMusic.sprite = spritesToogle[0];
        }
        else
        {
            buttonMusic.sprite = spritesToogle[1];
        }
        if (AudioManager.sound_mute)
        {
            buttonSound.sprite = spritesToogle[0];
        }
        else
        {
            buttonSound.sprite = spritesToogle[1];
        }
    }
    #endregion

    #region CreditsAnim

    public void GenerateFloatingCoinsToCurrencyIcon(int numCoins, Vector3 posFrom)
    {
        // Integer Random.Range excludes its max, so the offsets fall in -100 to 99 on x and y
        // around posFrom.
        var distance = 100;

        //top menu
        for (var i = 0; i < numCoins; i++)
        {
            // Each coin flies from a scattered start point to the coin icon's position.
            UIParticlesManager.EmitParticle(coinSprite, posFrom + new Vector3(UnityEngine.Random.Range(-distance, distance), UnityEngine.Random.Range(-distance, distance), 0f), coinCurrencyTargetPosition.position, UnityEngine.Random.Range(0.7f, 1f), UnityEngine.Random.Range(0.85f, 1.1f), 0f, 0f, string.Empty, string.Empty);
        }

    }

    public void GenerateFloatingStarsToCurrencyStar(int numStars, Vector3 posFrom)
    {
        var distance = 100;

        //top menu
        for (var i = 0; i < numStars; i++)
        {
            // Same scatter as the coins, but the stars fly to the star icon.
            UIParticlesManager.EmitParticle(starSprite, posFrom + new Vector3(UnityEngine.Random.Range(-distance, distance), UnityEngine.Random.Range(-distance, distance), 0f), starCurrencyTargetPosition.position, UnityEngine.Random.Range(0.7f, 1f), UnityEngine.Random.Range(0.85f, 1.1f), 0f, 0f, string.Empty, string.Empty);
        }

    }

    #endregion

    #region Notifications

    public void ToogleNotificationsEnabled()
    {
        UserManager.ToogleNotificationsEnabled();
        // Refreshes the sprite right after the toggle.
        UpdateNotificationsToogleButton();
    }

    void UpdateNotificationsToogleButton()
    {
        if (UserManager.notificationsEnabled)
        {
            buttonNotifications.sprite = spritesToogle[1];
        }
        else
        {
            buttonNotifications.sprite = spritesToogle[0];
        }
    }

    #endregion

    /// <summary>
    /// Starting values that CurrencyAnimation counts up from; they need to be set before
    /// StartCurrencyAnimation.
    /// </summary>
    public int fakeCurrencyValueStars = 0;
    public int fakeCurrencyValueCoins = 0;
    /// <summary>
    /// Keeps CurrencyAnimation running while true.
    /// </summary>
    private bool boolAnimationCurrency = false;

    #region VARIABLES
    public GameObject panelMainMenu, panelSettings, panelMetagame;
    public DailyRewardPanel panelDailyReward;
    public Image buttonMusic, buttonSound, buttonNotifications;
    public Sprite[] spritesToogle;

    public Text textCurrencyStars, textCurrencyCoins;

    public GameObject buttonLoginOnFb, buttonLogoutFromFb;
    public Text textUserName;
    public Image userAvatar;

    public GameObject buttonNoAds;

    public GameObject dailyRewardButton;
    public GameObject cameraGo, dogButton;

    public Sprite imageTutorial;
    public Sprite coinSprite,starSprite;
    public Transform coinCurrencyTargetPosition, starCurrencyTargetPosition;

    #endregion

    //time for reward 
    private int minutesForNextReward = 1440;

}
