/*
 * Runs a privacy consent pop-up that shows one panel at a time and lets the user switch analytics
 * and ad consent on or off. On start, CheckUserConsent loads saved choices from PlayerPrefs into
 * the static AppConfig flags. If an ads choice is already stored, the pop-up hides itself;
 * otherwise the home panel opens. Toggles flip an AppConfig flag, save both flags and repaint the
 * toggle buttons.
 */
using UnityEngine;
using UnityEngine.UI;       //Needed for canvas

// This script handles the privacy consent pop-up
public class GDPRPopUp : MonoBehaviour
{
    public GameObject panelHome;
    public GameObject panelManageDataIntro;
    public GameObject panelManageData;
    public GameObject panelProviders;
    public GameObject panelConfirm;
    public Image buttonAnalytics;
    public Image buttonAds;
    /// <summary>
    /// Index 0 is the off colour and index 1 the on colour, so the array needs at least two entries
    /// or UpdateToggleButtons throws.
    /// </summary>
    public Color[] toggleColors;
    
    private void Start(){
        if (CheckUserConsent()) {
            gameObject.SetActive(false);
        }else{
            ShowMainPanel();
        }
    }

    /// <summary>
    /// Writes both keys on every call, so after any save the consentAds key exists and the next
    /// CheckUserConsent returns true.
    /// </summary>
    public void SavePrefabs(){
        if (AppConfig.consentAnalytics) {
            PlayerPrefs.SetInt("consentAnalytics", 1);
        }else{
            PlayerPrefs.SetInt("consentAnalytics", 0);
        }
        if (AppConfig.consentAds) {
            PlayerPrefs.SetInt("consentAds", 1);
        }else{
            PlayerPrefs.SetInt("consentAds", 0);
        }
    }

    public void ToggleAnalytics(){
        AppConfig.consentAnalytics = !AppConfig.consentAnalytics;
        SavePrefabs();
        UpdateToggleButtons();
    }

    public void ToggleAds(){
        AppConfig.consentAds = !AppConfig.consentAds;
        SavePrefabs();
        UpdateToggleButtons();
    }

    public void UpdateToggleButtons(){
        if (AppConfig.consentAnalytics) {
            buttonAnalytics.color = toggleColors[1];
            // An x scale of -1 mirrors the toggle graphic to its on side; 1 puts it back to off.
            buttonAnalytics.transform.localScale = new Vector3(-1f,1f,1f);
        }else{
            buttonAnalytics.color = toggleColors[0];
            buttonAnalytics.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        if (AppConfig.consentAds) {
            buttonAds.color = toggleColors[1];
            buttonAds.transform.localScale = new Vector3(-1f, 1f, 1f);
        }else{
            buttonAds.color = toggleColors[0];
            buttonAds.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public static bool CheckUserConsent(){
        bool result = false;
        // A missing analytics key counts as no consent, so analytics reads as off before any choice
        // is saved.
        if (PlayerPrefs.GetInt("consentAnalytics", 0) == 1) {
            AppConfig.consentAnalytics = true;
        }else{
            AppConfig.consentAnalytics = false;
        }
        // The result depends only on whether the ads key exists: with no key it returns false and
        // leaves AppConfig.consentAds as it was.
        if (!PlayerPrefs.HasKey("consentAds")) {
            Debug.Log("user has not signed consent!");
        }else{
            if (PlayerPrefs.GetInt("consentAds", 1) == 1) {
                AppConfig.consentAds = true;
            }else{
                AppConfig.consentAds = false;
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Every panel must be listed here so that each Show method leaves exactly one panel visible.
    /// </summary>
    private void HideAll(){
        panelHome.SetActive(false);
        panelManageDataIntro.SetActive(false);
        panelManageData.SetActive(false);
        panelConfirm.SetActive(false);
        panelProviders.SetActive(false);
    }
    
    //Opens the main panel 
    public void ShowMainPanel() 
    { 
        HideAll();
        panelHome.SetActive(true);
        UpdateToggleButtons();
    }

    //Opens the manage data intro panel
    public void ShowManageDataIntroPanel()
    {
        HideAll();
        panelManageDataIntro.SetActive(true);
    }

    //Opens the manage data panel
    public void ShowManageDataPanel()
    {
        HideAll();
        // Saving here stores both keys, so once the user reaches this panel the pop-up stays
        // hidden on later starts.
        SavePrefabs();
        UpdateToggleButtons();
        panelManageData.SetActive(true);
    }

    //Opens the providers panel
    public void ShowProvidersPanel()
    {
        HideAll();
        panelProviders.SetActive(true);
    }

    //Opens the confirm panel
    public void ShowConfirmPanel()
    {
        HideAll();
        // Storing the current flags before confirming means the confirm panel alone is enough to
        // count consent as given.
        SavePrefabs();
        panelConfirm.SetActive(true);
    }
}
