/*
 * Holds the game's shared configuration as static members of one class: runtime flags, share and
 * store links, server endpoints for settings and level bundles, coin and star rewards, prices, and
 * the names of stored settings. The constants are fixed at build time. The static fields change at
 * run time: AppLoader replaces totalGameLevels and latestBundleLevelVersionControl with stored and
 * downloaded values before the menu loads.
 */
using UnityEngine;

public class AppConfig {

    /// <summary>
    /// Pairs a coin amount with a star amount. This is its only constructor, so when an instance is
    /// made with new, the initial values 100 and 3 are always replaced by its arguments.
    /// </summary>
    public class DailyOfferData
    {
        public int quantCoins = 100;
        public int quantStars = 3;
        public DailyOfferData (int quantCoinsParam, int quantStarsParam)
        {
            quantCoins = quantCoinsParam;
            quantStars = quantStarsParam;
        }
    }

    /// <summary>
    /// Read by AppLoader right after its connectivity check, to choose between sending the settings
    /// request and taking the offline path.
    /// </summary>
    public static bool isOnline;
    public static bool consentAnalytics;
    public static bool consentAds;
    public static bool devMode = false;



    /// <summary>
    /// Level bundle version recorded on the device. A value of 0 means no download has been
    /// recorded, and when offline that makes AppLoader show the no-internet panel instead of the
    /// menu.
    /// </summary>
    public static int latestBundleLevelVersionControl = 0;
    /// <summary>
    /// The 250 here is replaced during AppLoader.Start by the stored value, which is 0 when nothing
    /// has been stored yet.
    /// </summary>
    public static int totalGameLevels = 250;

    public const string url_shareGameLink = "http://games.example/word-farm-animal-kingdom";
    public const string url_shareLink = "https://www.facebook.com/examplegamestudio/";
    public const string url_shareLinkImg = "http://games.example/word-farm/share.jpg";
    public const string gameName = "Word Farm Animal Kingdom";
    public const string appBundleId = "com.example.wordfarm";
    public const string appIosId = "0000000000";

    public const string url_RateAppIOS = "https://itunes.apple.com/us/app/word-farm/id0000000000";
    public const string url_RateAppAndroid = "https://play.google.com/store/apps/details?id=com.example.wordfarm";
    public const string url_phpRoot = "http://games.example/word-farm/";
    public const string url_ContactUs = "http://www.games.example";
    public const string url_PrivacyPolicy = "http://games.example/privacy-policy";


    public const string url_MoreGamesAndroid = "https://play.google.com/store/apps/dev?id=0000000000000000000";
    public const string url_MoreGamesIOS = "https://itunes.apple.com/us/developer/example-game-studio/id0000000000";




    //SOCIAL MANAGER
    public const string socialSharePhrase = "I'm playing Word Farm Animal Kingdom! Come and join me!";
    public const string socialAskForHelpPhrase = "Please help me with this level in Word Farm Animal Kingdom! https://share.example/wordfarm";
    public const string appUrlShareLink = "https://share.example/wordfarm";

    //ASSETS BUNDLES 
    public const string url_getGameSettings = "http://games.example/games/query.php";
    public const string url_assetBundles = "http://games.example/bundles/";
    public const string assetBundleLevelsName = "com.example.wordfarm.levels";




    /// <summary>
    /// As a static initializer, the day is captured once when AppConfig is first used and is not
    /// refreshed if the app keeps running past midnight.
    /// </summary>
    public static System.DayOfWeek dayOfTheWeek = System.DateTime.Now.DayOfWeek;

    public static DailyOfferData DailyOfferDataProp {
        get {
            // Built anew on every read from rewardCoinsPerLevel: 25 * 100 gives 2500 coins, paired
            // with 25 stars.
            return new DailyOfferData(AppConfig.rewardCoinsPerLevel * 100, 25);
        }
    }




    //PRICE CONFIGS
    public const int rewardCoinsPerLevel       = 25;
    public const int rewardCoinsPerRegion      = 100;
    public const int rewardCoinsPerFreeVideo   = 25;
    /// <summary>
    /// Coin prize paid by the pot mini-game in BallsMiniGameController when the player finds the
    /// gift.
    /// </summary>
    public const int rewardCoinsPerExtraWords   = 100;


    public const int rewardStarsPerRegion      = 3;
    public const int pricePowerUp_Hint         = 25;
    public const int pricePowerUp_Word         = 50;
    public const int pricePowerUp_FirstLetter  = 100;

    public const int pricePlantSeedFlower = 1;
    public const int pricePlantFertiliserPartOne = 1;
    public const int pricePlantFertiliserPartSecond = 1;
    public const int pricePlantWaterPartOne = 1;
    public const int pricePlantWaterPartSecond = 1;

    public const int initialExtraWordsObjective = 5;


    //SETTINGS
    public const string ratedGamePrefabKey      = "RateUs";
    public const string unclaimedDailyRewardKey = "UnclaimedDailyReward";
    public const string dailyRewardWordKey      = "DailyRewardWord";
    public const string dogEnabledKey           = "dog_enabled";
    public const string lastDailyRewardTimeKey  = "lastDailyRewardTime";
    public const string metaGameTutorialKey     = "MetaGameTutorial";
    /// <summary>
    /// Same text as the key that PanelSeedInfo.BuySeed writes directly to PlayerPrefs after a seed
    /// is bought with stars.
    /// </summary>
    public const string didSpentStarsKey        = "DidSpentStars";

    public const string invitedFriendsKey = "InvitedFriendsKey";

    public const string currentExtraLevelKey = "ExtraCurrentLevelKey";


}
