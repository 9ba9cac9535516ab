/*
 * Runs the in-game UI of a level. It switches between the in-game, pause, cheer, social,
 * extra-words and end-screen panels, and shows the level number, the current letter combination,
 * the coin total, extra-word progress and the music and sound icons. Initialize must run to set
 * the screen up. While enabled, any StorageManager.OnChangeResources event redraws the coin total
 * and ends a running count-up animation through the shared boolAnimationCurrency flag. The
 * tutorial on levels 1–3 is kept alive by repeating CheckForDisplayTutorial invokes that reshow it
 * while GameController.instance.maximumLettersCombined stays at 1 or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class ViewController : MonoBehaviour
{
    public Text textLevelNumber;
    public Text textWordCombination;
    public GameObject panelInGame, panelPause, panelSocial, panelEndScreen, panelCheer;
    public Text panelCheerPhrase;
    public GameObject panelExtraWords;
    public Text textMyExtraWords;
    public Text panelExtraWordsTextRemainingWords, textExtraWordsCheerPanel;
    public Image panelExtraWordsFilledImage;
    public Animator extraWordsButtonAnimator, extraWordsCheerPanel;
    public GameObject buttonPlayBallGame,panelTutorial;
    //Currency Screen
    public Text panelCurrencyCoinsValue;
    /// <summary>
    /// Starting value of the coin count-up. CurrencyAnimation lerps from it to the stored total,
    /// and FakeCurrencyUI shows it directly; it is only ever set from outside this class.
    /// </summary>
    public int fakeCurrencyValue = 0;
    /// <summary>
    /// Keeps the CurrencyAnimation loop running. UpdateCurrenciesValues and StopCurrencyAnimation
    /// clear it, and either one ends the loop on its next pass.
    /// </summary>
    bool boolAnimationCurrency = false;
    public GameObject panelEndScreenCoinsReward;
    public Text panelEndScreenTextRewardPerLevel;
    public Text panelEndScreenTextRewardPerFreeVideo;
    public Button watchVideo;
    public Sprite[] spritesToogleButtons;
    public Image buttonMusic,buttonSound;
    public GameObject buttonGarden;
    public GameObject iconExtraCoinsForInviting;
    public Sprite coinSprite;
    public Transform coinCurrencyTargetPosition;

    public void OnEnable()
    {
        StorageManager.OnChangeResources += UpdateCurrenciesValues;
    }
    public void OnDisable()
    {
        // Unsubscribing here stops the static event from calling into a disabled or destroyed
        // view.
        StorageManager.OnChangeResources -= UpdateCurrenciesValues;
    }

    #region Start&Update
    public void Initialize()
    {
        textLevelNumber.text = "Level " + GameController.currentLevelNumber.ToString();
        UpdateWordPreviewCombination("");
        // Starts from a clean state: every overlay is hidden and only the in-game panel is
        // visible.
        OpenMainGame();
        UpdateCurrenciesValues();
        // show tutorial only up to the 3rd level
        if (GameController.currentLevelNumber <= 3)
        {
            // Hidden first, so on levels 1–3 it appears only when the first-time key is missing or
            // a later repeating check decides to show it.
            panelTutorial.SetActive(false);

            if (PlayerPrefs.HasKey("TutorialFirstTime") == false)
            {
                ShowTutorial();
            }//first time
            else
            {
                // For players who have already seen it, the check first runs after 3 seconds and
                // then every 3 seconds.
                InvokeRepeating("CheckForDisplayTutorial", 3f, 3.0f);
            }
        }//level <= 3
        else
        {
            // Destroyed after level 3, which is why Update and HideTutorial test panelTutorial for
            // null.
            Destroy(panelTutorial);
        }

        UpdateExtraWordsValue();

        UpdateToogleSoundButtons();

        buttonGarden.SetActive(false);
        // If the garden needs nothing now, this reschedules itself every 60 seconds.
        CheckIfGardenNeedsAttention();
    }

    void Update()
    {
        // Any click or tap while the tutorial is visible dismisses it.
        if (Input.GetMouseButtonDown(0) && (panelTutorial != null && panelTutorial.activeSelf))
        {
            HideTutorial();
        }
    }
    #endregion
    public void UpdateWordPreviewCombination(string word)
    {
        textWordCombination.text = word.ToUpper();
    }

    public void UpdateExtraWordsValue()
    {

            // Hidden first and shown again only when the objective is reached.
            buttonPlayBallGame.SetActive(false);

        int extraWords = UserManager.extraWords;

        textMyExtraWords.text = extraWords.ToString();
            panelExtraWordsTextRemainingWords.text = extraWords + "/" + UserManager.extraWordsObjective;
            // Integer division truncates before scaling. For example, 1 of 3 words gives 100/3 =
            // 33, so the fill is 0.33; 7 of 10 gives 70, so the fill is 0.7.
            panelExtraWordsFilledImage.fillAmount = (extraWords * 100 / UserManager.extraWordsObjective) * 0.01f;

        // Reaching or passing the objective makes the button bounce and enables the ball game.
        if (extraWords >= UserManager.extraWordsObjective)
        {
            extraWordsButtonAnimator.Play("bounce");
            buttonPlayBallGame.SetActive(true);
        }
        else
        {
            extraWordsButtonAnimator.Play("idle");
        }
    }
    #region Button Callbacks
    public void OpenPanelExtraWords()
    {
        HideAll();
        UpdateExtraWordsValue();
        panelExtraWords.SetActive(true);
        AudioManager.PlaySound("Button_1");
    }

    public void OpenShop()
    {
        ShopManager.OpenShop();
    }

    /// <summary>
    /// Leaves panelInGame and panelTutorial untouched, so the game panel stays visible under any
    /// overlay.
    /// </summary>
    public void HideAll()
    {
        panelPause.SetActive(false);
        panelEndScreen.SetActive(false);
        panelCheer.SetActive(false);
        panelSocial.SetActive(false);
        panelExtraWords.SetActive(false);
    }


    public void OpenMainGame()
    {
        HideAll();
        panelInGame.SetActive(true);
    }

    public void OpenPause()
    {
        HideAll();
        panelPause.SetActive(true);
        AudioManager.PlaySound("Button_1");
        // A timeScale of 0 makes Time.deltaTime zero, which freezes CurrencyAnimation's progress
        // until ClosePause sets it back to 1.
        Time.timeScale = 0f;
    }


    public void ClosePause()
    {
        HideAll();
        Time.timeScale = 1f;
        AudioManager.PlaySound("Button_1");
    }


    public void ShowEndScreen(bool isRewarded)
    {
        HideAll();

        // Shows the configured per-level and free-video rewards as "x" plus the amount.
        panelEndScreenTextRewardPerLevel.text = "x" + AppConfig.rewardCoinsPerLevel;
        panelEndScreenTextRewardPerFreeVideo.text ="x"+ AppConfig.rewardCoinsPerFreeVideo;


        // Rewarded Video button
        watchVideo.interactable = AdsManager.IsRewardedVideoAvailable();

        panelEndScreenCoinsReward.SetActive(isRewarded);
        panelEndScreen.SetActive(true);
        if (isRewarded)
        {
            StartCurrencyAnimation();
            if (GameController.instance.rewardPlayerAfterLevelForRegion)
            {
                // When rewardPlayerAfterLevelForRegion is set, 125 coin sprites are emitted
                // instead of the usual 25.
                GenerateRandomScreenFloatingCoinsToCurrencyIcon(25 * 5);
            }
            else
            {
                GenerateRandomScreenFloatingCoinsToCurrencyIcon(25);
            }
            
        }
    }

    public void ShowPanelCheer(string phrase)
    {
        panelCheerPhrase.text = phrase;
        // Turning it off before on makes it re-enable even when it is already active, so its show
        // effect can play again.
        panelCheer.SetActive(false);
        panelCheer.SetActive(true);
    }

    public void OpenPanelSocial()
    {
        HideAll();
        panelSocial.SetActive(true);
        AudioManager.PlaySound("Button_1");
        UpdateSocialUI();
    }

    public void UpdateSocialUI()
    {
        // A stored value of 0, or no key at all, means no friend has been invited yet, so the
        // extra-coins hint is shown.
        if(PlayerPrefs.GetInt("InvitedFriendsKey", 0) == 0)
        {
            iconExtraCoinsForInviting.SetActive(true);
        }
        else
        {
            iconExtraCoinsForInviting.SetActive(false);
        }
    }

    #endregion
    #region Currency
    public void UpdateCurrenciesValues()
    {
        // Clearing the flag makes any running count-up exit and jumps the display straight to the
        // stored total.
        boolAnimationCurrency = false;
        panelCurrencyCoinsValue.text = CustomUtils.GetIntFormated(StorageManager.GetCurrency(StorageManager.Currencies.Coins));
    }

    public IEnumerator CurrencyAnimation()
    {
        boolAnimationCurrency = true;
        float t = 0;
        while (boolAnimationCurrency)
        {
            // Mathf.Lerp clamps t to 1, so once t reaches 1 the text holds the real total until
            // the flag is cleared. For example, from 100 toward 200 at t = 0.5 the text shows 150.
            panelCurrencyCoinsValue.text = CustomUtils.GetIntFormated((int)Mathf.Lerp(fakeCurrencyValue, StorageManager.GetCurrency(StorageManager.Currencies.Coins), t));
            // Dividing by 2 makes t reach 1 after about two seconds of unscaled-by-pause play
            // time.
            t += Time.deltaTime / 2;
            yield return new WaitForEndOfFrame();
        }

        // Runs after the loop ends and writes the exact stored total.
        UpdateCurrenciesValues();
    }

    public void StartCurrencyAnimation()
    {
        StartCoroutine(CurrencyAnimation());
    }

    public void StopCurrencyAnimation()
    {
        boolAnimationCurrency = false;
    }

    public void FakeCurrencyUI()
    {
        panelCurrencyCoinsValue.text = CustomUtils.GetIntFormated(fakeCurrencyValue);
    }

    #endregion

    #region Panel Tutorial
    public void ShowTutorial()
    {
        panelTutorial.SetActive(true);

        // Stops the repeating checks while the tutorial is visible; HideTutorial starts them
        // again.
        CancelInvoke("CheckForDisplayTutorial");
    }//ShowTutorial
    
    public void HideTutorial()
    {
        // already destroyed
        if (panelTutorial == null)
            return;
        
        panelTutorial.gameObject.SetActive(false);
        
        // saves that the player already saw the tutorial for the first time
        PlayerPrefs.SetInt("TutorialFirstTime", 1);

        // Resetting this counter means the next check reshows the tutorial unless the player has
        // combined more than one letter by then.
        GameController.instance.maximumLettersCombined = 0;
        InvokeRepeating("CheckForDisplayTutorial", 3f, 3.0f);
    }//HideTutorial
    
    void CheckForDisplayTutorial()
    {
        // A value of 0 or 1 counts as not having formed a combination yet.
        if (GameController.instance.maximumLettersCombined <= 1)
        {
            ShowTutorial();
        }//show tutorial
    }//CheckForDisplayTutorial

    #endregion

    #region Music&Sound

    public void UpdateToogleSoundButtons()
    {
        Debug.Log("Updating music and sound toogle buttons");
        if(AudioManager.music_mute == true)
        {
            // Sprite index 0 is used for muted and index 1 for unmuted. The same mapping applies
            // to both buttons.
            buttonMusic.sprite = spritesToogleButtons[0];
        }
        else
        {
            buttonMusic.sprite = spritesToogleButtons[1];
        }

        if (AudioManager.sound_mute == true)
        {
            buttonSound.sprite = spritesToogleButtons[0];
        }
        else
        {
            buttonSound.sprite = spritesToogleButtons[1];
        }
    }//UpdateToogleSoundButtons

    #endregion

    #region Garden
    public void CheckIfGardenNeedsAttention()
    {
        if(MetaGameFlowerPotDataManager.CheckIfFlowersNeedsWaterOrHarvest() == true)
        {
            // Once the garden needs attention, the button is shown bouncing and no further check
            // is scheduled.
            buttonGarden.SetActive(true);
            buttonGarden.GetComponent<Animator>().SetBool("Bouncing", true);
        }//needs attention
        else
        {
            Invoke("CheckIfGardenNeedsAttention", 60f);
        }
    }

    public void GoToGarden()
    {
        // Set before the scene loads, so the MainMenu scene can read it.
        GameController.regionCompletedWaitingForReward = true;
        AnalyticsManager.ReportEvent("GoToGardenFromGameplay", "levelId", GameController.currentLevelNumber);
        SceneManager.LoadScene("MainMenu");
    }

    #endregion

    #region FLOATING COINS
    // generate floating currency icon been collected on the UI top
    public void GenerateFloatingCoinsToCurrencyIcon(int numCoins, Vector3 posFrom, int randomBound = 100)
    {
        for (int q = 0; q < numCoins; q++)
        {
            // Each coin starts within ±randomBound of posFrom on x and y; the integer Random.Range
            // excludes the upper bound. Each coin flies to the currency icon's current position.
            UIParticlesManager.EmitParticle(coinSprite,
                                              posFrom + new Vector3(Random.Range(-randomBound, randomBound), Random.Range(-randomBound, randomBound), 0),
                                              coinCurrencyTargetPosition.position,
                                              Random.Range(.7f, 1),
                                              Random.Range(0.85f, 1.1f));
        }//for
    }

    // generate floating currency icon been collected on the UI top
    public void GenerateRandomScreenFloatingCoinsToCurrencyIcon(int numCoins)
    {
       
        var randomBound = 100;
        for (int q = 0; q < numCoins; q++)
        {
            // Start points fall within ±280 on x and ±490 on y. With the ±100 jitter below, a coin
            // can start up to about ±380 on x and ±590 on y.
            var startPosition = new Vector3(Random.Range(-280, 280), Random.Range(-490, 490), 0);
            UIParticlesManager.EmitParticle(coinSprite,
                                            startPosition + new Vector3(Random.Range(-randomBound, randomBound), Random.Range(-randomBound, randomBound), 0),
                                            coinCurrencyTargetPosition.position,
                                            Random.Range(.7f, 1),
                                            Random.Range(0.85f, 1.1f));
            
        }//for
    }

    #endregion

}
