/*
 * Boots the app in its first scene by initializing the global managers and creating the persistent
 * manager objects. It then asks the settings server whether a newer level bundle exists before
 * opening the main menu. Control runs Start, then GetGameSettings, then AnalizeGameSettingsJson,
 * with ProccessNoInternet as the shared fallback for every failure. The cached level count and
 * bundle version are read from PlayerPrefs first, so an offline start can still reach the menu
 * when a bundle was downloaded on an earlier run. Coroutines are started on WWWManager.instance,
 * which is kept alive across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppLoader : MonoBehaviour {

    /// <summary>
    /// Shape that JsonUtility fills from the server reply; the field names must match the JSON
    /// keys.
    /// </summary>
    public class GetGameSettingsReponse
    {
        public int numLevels;
        public int levelsVersionControl;
    }

    public GameObject panelNewLevels;
    public GameObject panelNoInternet;

    public static bool appPreLoaded = false;


    void Start()
    {
        panelNewLevels.SetActive(false);
        panelNoInternet.SetActive(false);

        UserManager.Initialize();
        SocialManager.InitializeSocial();
        LocalNotificationsManager.Initialize();

        // Each manager lives on its own GameObject marked DontDestroyOnLoad, so it survives the
        // switch to MainMenu. The static instance is assigned before that manager's Initialize
        // runs.
        GameObject managerGo = new GameObject();
        WWWManager.instance = managerGo.AddComponent<WWWManager>();
        managerGo.name = "WWWManager";
        DontDestroyOnLoad(managerGo);

        managerGo = new GameObject();
        MetaGameFlowerPotDataManager.InitializeData();
        ShopManager.instance = managerGo.AddComponent<ShopManager>();
        managerGo.name = "ShopManager";
        DontDestroyOnLoad(managerGo);
        ShopManager.Initialize();

        managerGo = new GameObject();
        AdsManager.instance = managerGo.AddComponent<AdsManager>();
        managerGo.name = "AdsManager";
        DontDestroyOnLoad(managerGo);
        AdsManager.Initialize();

        appPreLoaded = true;

        // Loaded before the request is sent, so ProccessNoInternet can compare against the version
        // stored by an earlier run.
        AppConfig.totalGameLevels = PlayerPrefs.GetInt("totalGameLevels", 0);
        AppConfig.latestBundleLevelVersionControl = PlayerPrefs.GetInt("latestBundleLevelVersionControl", 0);

        LoadGameSettingsFromInternet();
    }

    public void LoadGameSettingsFromInternet()
    {
        WWWManager.instance.StartCoroutine(GetGameSettings());
    }

    IEnumerator GetGameSettings()
    {
        // Waits for the connectivity check to finish before AppConfig.isOnline is read.
        yield return WWWManager.instance.StartCoroutine(CustomUtils.CheckInternetConnection());

        if (!AppConfig.isOnline)
        {
            ProccessNoInternet();
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("query", "get_game_settings");
        form.AddField("bundleId", AppConfig.appBundleId);

        WWW www = new WWW(AppConfig.url_getGameSettings, form);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("From game settings:" + www.text);

            // Replies are accepted only if they contain the OK_ marker. Every occurrence is
            // stripped and the rest is parsed, e.g. OK_{"numLevels":300,"levelsVersionControl":4}
            // becomes just the JSON object.
            if (www.text.Contains("OK_"))
            {
                WWWManager.instance.StartCoroutine(AnalizeGameSettingsJson(www.text.Replace("OK_", string.Empty)));
            }
            else
            {
                ProccessNoInternet();
            }
        }
        else
        {
            Debug.LogError("Error getting game settings");
            ProccessNoInternet();
        }
    }

    void ProccessNoInternet()
    {
        // A version of 0 means no bundle has been recorded on this device, so the no-internet
        // panel is shown. Otherwise the menu opens using the bundle already stored.
        if (AppConfig.latestBundleLevelVersionControl == 0)
        {
            panelNoInternet.SetActive(true);
        }
        else
        {
            LoadMenu();
        }
    }

    IEnumerator AnalizeGameSettingsJson(string json)
    {
        yield return new WaitForEndOfFrame();

        GetGameSettingsReponse response = JsonUtility.FromJson<GetGameSettingsReponse>(json);

        if (response == null)
        {
            Debug.LogWarning("Reponse from game settings is null!");
            ProccessNoInternet();
        }
        else if (AppConfig.latestBundleLevelVersionControl < response.levelsVersionControl)
        {
            AssetsBundleManager.bundleDownloadState = AssetsBundleManager.BundleDownloadStates.Downloading;

            // DownloadBundle finishes by setting Error or Done, and the checks below branch on
            // that state.
            yield return WWWManager.instance.StartCoroutine(AssetsBundleManager.DownloadBundle());

            yield return AssetsBundleManager.bundleDownloadState != AssetsBundleManager.BundleDownloadStates.Downloading;

            if (AssetsBundleManager.bundleDownloadState == AssetsBundleManager.BundleDownloadStates.Error)
            {
                Debug.Log("Bundle download error!");
                ProccessNoInternet();
            }
            else if (AssetsBundleManager.bundleDownloadState == AssetsBundleManager.BundleDownloadStates.Done)
            {
                Debug.Log("Bundle downloaded!");

                // The new count and version are applied only after a successful download, so a
                // failed one leaves the old bundle's values in place.
                AppConfig.totalGameLevels = response.numLevels;
                AppConfig.latestBundleLevelVersionControl = response.levelsVersionControl;

                // Checked before the SetInt calls below. An existing key means this download
                // updates an earlier one, so the new-levels panel is shown; a first download goes
                // straight to the menu.
                if (PlayerPrefs.HasKey("latestBundleLevelVersionControl"))
                {
                    panelNewLevels.SetActive(true);
                    AnalyticsManager.ReportEvent("NewLevelsDownloaded", "versionControl", AppConfig.latestBundleLevelVersionControl);
                }
                else
                {
                    LoadMenu();
                }

                PlayerPrefs.SetInt("totalGameLevels", AppConfig.totalGameLevels);
                PlayerPrefs.SetInt("latestBundleLevelVersionControl", AppConfig.latestBundleLevelVersionControl);
            }
        }
        else
        {
            Debug.Log("levels are up to date, loading menu!");
            LoadMenu();
        }
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
