/*
 * Runs one level of the word game. Start resets the per-level state, then the LoadMap coroutine
 * fetches the level data, builds the letter buttons and answer grid, and finally sets canPlay.
 * While canPlay is true, letter buttons report pointer entry to AddLetterToSelection, which grows
 * wordCombination. Releasing the mouse button sends the word to CheckWordCombination, which checks
 * level words and extra words, gives feedback, tests for completion and raises mistake popups.
 * Completion grants rewards and leads to the end screen and next-level flow, and static fields
 * carry the level number and pending flags across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameController : MonoBehaviour 
{
	/// <summary>
	/// Set in Start. GameInputLetter and LetterResult reach the controller through this field, so
	/// it refers to the controller of the most recently started Game scene.
	/// </summary>
	public static GameController instance;

	/// <summary>
	/// Static, so it survives SceneManager.LoadScene. The next-level and previous-level methods
	/// change it and then reload the Game scene, whose Start and LoadMap read it.
	/// </summary>
	public static int currentLevelNumber = 1; // Use this to change the current level number.

	public MapLoader mapLoader;
	public ViewController viewController;
	public GameCameraController gameCameraController;
	public LineViewController lineViewController;

	public Canvas canvas;
	public Camera camera;
	public ScreenshotManager screenshotManager;

	public ExtraWordManager extraWordManager;
	public BallsMiniGameController ballsMiniGameController;
    
	public Animator panelFadeIn;
	public AnimalSpineController animalSpineController;

	/// <summary>
	/// Records whether LoadMap set up the dog. The feedback code checks it before playing any dog
	/// animation.
	/// </summary>
	bool dogIsEnabled = false;
	public AnimalSpineController dogSpineController;

	public Transform backgroundContainer;

	public LevelClass currentLevel;
	public static bool mapLoaded = false;

	public List<GameInputLetter> lettersButtons;
	/// <summary>
	/// Holds the letters in the order they were picked for the current word. AddLetterToSelection
	/// checks membership here, so one button cannot appear twice in a word.
	/// </summary>
	public List<GameInputLetter> lettersButtonsSelected;
	public string wordCombination;

	/// <summary>
	/// Holds the length of the longest selection since Start. It only grows.
	/// </summary>
	public int maximumLettersCombined = 0;

	public bool canPlay = false;

	private bool videoAfterLevelWatched = false;

	public Vector3[] lettersInitialPositions;

	public TextAsset cheerPanelPhrasesTextAsset;
	public string[] cheerPanelPhrases;

	public GameObject[] endScreenAnimals;

	/// <summary>
	/// Counts combinations rejected as level words since Start, including those later accepted as
	/// extra words.
	/// </summary>
	int incorrectWords = 0;

	public Sprite spritePopUpExtraWord;
	public Sprite spritePopUpSpecialWord;
	public Sprite spritePopUPCoins;
	public Sprite spritePopUpStars;
	public Sprite spritePopUpApple;

	// Use this for initialization
	void Start () 
	{
		CustomUtils.CleanCache ();

		// Time.timeScale is global and outlives scene loads, so it is set back to normal speed for
		// this level.
		Time.timeScale = 1;

		// Assigned before anything else so objects calling GameController.instance find this
		// controller.
		instance = this;

		UserManager.Initialize ();

		// A level number below the last unlocked level is a replay. LevelStarted is reported in
		// both cases.
		if (currentLevelNumber < UserManager.lastLevelUnlocked) 
		{
			AnalyticsManager.ReportEvent ("LevelReplayed", "levelId", currentLevelNumber);
		}
		AnalyticsManager.ReportEvent ("LevelStarted", "levelId", currentLevelNumber);

		mapLoaded = false;
		wordCombination = string.Empty;

		maximumLettersCombined = 0;

		canPlay = false;

		gameCameraController.Initialize();
		viewController.Initialize();
		lineViewController.Initialize();
		
		panelFadeIn.gameObject.SetActive(true);

		lettersButtons = new List<GameInputLetter>();
		lettersButtonsSelected = new List<GameInputLetter>();

		// These static flags may still be set from the level that led here. Clearing them means
		// only this level's CompleteLevel can set them before LoadNextLevelDelay reads them.
		regionCompletedWaitingForReward = false;
		WaitingForRateUs = false;

		// Map loading is asynchronous. canPlay stays false until LoadMap finishes, so Update and
		// pointer input are ignored until then.
		StartCoroutine(LoadMap());

		InitializeCheerPhrases();

		extraWordManager.Initialize();

		// The else-if chain shows at most one message per level start. The every-30-levels
		// reminder stores no key here, so it returns on each multiple of 30 until DidSpentStars
		// becomes nonzero.
		if (currentLevelNumber == 61 && !PlayerPrefs.HasKey("Lvl61Msg"))
		{
			PopUpMessageManager.OpenMessagePanel(true, "Wow! You're doing really well. Congratulations.\nFrom now on you will have even more letters to use.", spritePopUpApple, null, PanelMessage.MessageType.Normal);
			PlayerPrefs.SetInt("Lvl61Msg", 1);
		}
		else if (currentLevelNumber == 10 && !PlayerPrefs.HasKey("Lvl10Msg"))
		{
			PopUpMessageManager.OpenMessagePanel(true, "Congratulations, you have reached level 10!\nEvery 10 levels you gain an extra 100 coins and 3 stars!", spritePopUPCoins, null, PanelMessage.MessageType.Normal);
			PlayerPrefs.SetInt("Lvl10Msg", 1);
		}
		// Remind player about big plant in garden
		else if (currentLevelNumber % 30 == 0 && (PlayerPrefs.GetInt("DidSpentStars", 0) == 0))
		{
			PopUpMessageManager.OpenMessagePanel(true, "Remember to spend your stars in the garden and get extra coins from your plants!", spritePopUPCoins, null, PanelMessage.MessageType.Normal);
		}
		else if (currentLevelNumber == 55 && !PlayerPrefs.HasKey("Lvl55Msg") && PlayerPrefs.GetInt("InvitedFriendsKey", 0) == 0)
		{
			PopUpMessageManager.OpenMessagePanel(false, "If you are enjoying the game, invite your friends to play as well. As a bonus you will receive 250 coins!", null, null, PanelMessage.MessageType.MistakeSocial);
			PlayerPrefs.SetInt("Lvl55Msg", 1);
		}

		if (!ShopManager.shopItemsInitialized && ShopManager.instance != null)
			ShopManager.instance.InitializeItems ();

		// As workaround issue with banner not showed, we will reload and show it
		if (!UserManager.NoAdsEnabled)
			InvokeRepeating ("LoadBannerLoop", 0, 30);
	}

	/// <summary>
	/// Called by name from InvokeRepeating in Start, once immediately and then every 30 seconds, so
	/// renaming it breaks the call without an error. It does nothing while PanelShop.instance
	/// exists.
	/// </summary>
	void LoadBannerLoop()
	{
		if (PanelShop.instance == null)
			AdsManager.ReloadAndShowBanner ();
	}



	/// <summary>
	/// Waits for the level's asset bundle. If loading does not reach Loaded, the coroutine stops
	/// before the fade-out, which leaves the fade panel up and canPlay false. If MapLoader returns
	/// null, the fade-out still plays but play stays disabled.
	/// </summary>
	IEnumerator LoadMap()
	{
		yield return StartCoroutine(AssetsBundleManager.LoadLevelCoroutine(currentLevelNumber.ToString()));		

		if (AssetsBundleManager.loadingLevelState == AssetsBundleManager.LoadingLevelStates.Loaded)
		{
			currentLevel = mapLoader.LoadMap(AssetsBundleManager.levelTextAsset);
		}
		else
		{
			Debug.Log("Cancelling load map because no level json");
			yield break;
		}

		if (currentLevel != null)
		{
			currentLevel.Initialize();

			mapLoader.GenerateInputLetters(currentLevel);
			mapLoader.GeneratePanelResult(currentLevel);

			currentLevel.CheckWordsOnSavedGame();

			// Shuffling permutes the targetPositions of whatever lettersButtons holds, so it has
			// to run after the input letters are generated.
			ShuffleLetterButtonsPositions();

			mapLoader.LoadSpineAnimal(currentLevel);

			if (animalSpineController != null)
				animalSpineController.Initialize();			

			// Load Dog animation
			if (PlayerPrefs.GetInt("dog_enabled", 0) == 1)
			{
				// Reached only when the saved dog_enabled value is 1. Otherwise the dog object is
				// deactivated and dogIsEnabled stays false.
				if (dogSpineController != null)
					dogSpineController.Initialize();				

				dogIsEnabled = true;
			}
			else
			{
				if (dogSpineController != null)
					dogSpineController.gameObject.SetActive(false);
				dogIsEnabled = false;
			}

			// Load background and animals from level
			GameObject backgroundGO = Instantiate(Resources.Load<GameObject>("GameBackgrounds/" + currentLevel.background));
			backgroundGO.transform.SetParent(backgroundContainer);

			// Animals are matched by GameObject name against the level's characterModel. Every
			// other animal is destroyed, so afterwards endScreenAnimals still holds references to
			// destroyed objects.
			foreach (GameObject endLevelAnimal in endScreenAnimals)
			{
				// Search and activate only animal do this level
				if (endLevelAnimal.name == currentLevel.characterModel)
				{
					endLevelAnimal.SetActive(true);				
				}
				// Destroy other animals for better performance
				else
				{
					Destroy(endLevelAnimal);
				}
			}

			// Input opens only after the grid, letters, animals and background are all in place.
			mapLoaded = true;
			canPlay = true;	
		}

		panelFadeIn.Play("FadeOut");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!canPlay)
			return;

		// Releasing the mouse button ends the current swipe. A one-letter selection is dropped
		// without a check, and the selection is cleared in either case.
		if (Input.GetMouseButtonUp(0))
		{
			if (wordCombination.Length > 1)
			{				
				CheckWordCombination();
			}

			RestartLetters();
		}
	}	


	/// <summary>
	/// The combination is tested first as a level word, then as an extra word. mistakesInRow and
	/// incorrectWords follow only the level-word result, so an accepted extra word still adds to
	/// both. It finishes by clearing the selection, checking for completion and checking the
	/// mistake popups, in that order.
	/// </summary>
	void CheckWordCombination()
	{
		Debug.Log("Checking word: " + wordCombination);

		bool correctCombination = true;

		bool isFoundAsLevelWord = currentLevel.CheckWord(wordCombination, true);

        if (isFoundAsLevelWord)
		{
			correctCombination = true;
			TryShowRandomCheerPhrase();

            mistakesInRow = 0;
        }
		else
		{
			correctCombination = false;
			incorrectWords++;

            mistakesInRow++;
        }

		// Check if the combination is a valid extra word
		if (!isFoundAsLevelWord && !currentLevel.HasWord(wordCombination))
		{
            // Reached only when the level neither accepted the combination nor contains it, so a
            // level word that CheckWord rejected is never counted as an extra word.
            switch (extraWordManager.SearchForExtraWord (wordCombination))
			{
			case ExtraWordManager.SearchWordResponses.Founded:
				// Update locally stored dictionary
				UserManager.AddMyExtraWords();
				viewController.extraWordsButtonAnimator.Play ("popup");
				viewController.UpdateExtraWordsValue();
				// Only a newly found extra word turns the outcome to correct. A repeated one
				// leaves it false, so the mistake feedback plays after the cheer panel.
				correctCombination = true;

				if (!PlayerPrefs.HasKey("firstExtraWord"))
				{
					PopUpMessageManager.OpenMessagePanel(true, "Well done! You have found an extra word. Collect these extra words to try and win a prize!", spritePopUpExtraWord, null, PanelMessage.MessageType.Normal);
					PlayerPrefs.SetInt("firstExtraWord", 1);
				}

                InvokeExtraWordCheerPanel (false);
                break;
			case ExtraWordManager.SearchWordResponses.NotFounded:
				break;
			case ExtraWordManager.SearchWordResponses.Repeated:
                InvokeExtraWordCheerPanel (true);
				break;
			default:
				break;
			}
		}
        
		if (correctCombination)
		{			
			AudioManager.PlaySound("Word_Correct");
			animalSpineController.PlayAnimation(AnimalSpineController.AnimalAnimationStates.Correct);

			if (dogSpineController != null && dogIsEnabled)
				dogSpineController.PlayAnimation(AnimalSpineController.AnimalAnimationStates.Correct, "dog");
		}
		else if (!animalsDontReactToMistakes)
		{
			// This feedback is muted while CallPowerUp_FirstLetter holds
			// animalsDontReactToMistakes set.
			AudioManager.PlaySound("Word_Mistake");
			animalSpineController.PlayAnimation(AnimalSpineController.AnimalAnimationStates.Mistake);

			if (dogSpineController != null && dogIsEnabled)
				dogSpineController.PlayAnimation(AnimalSpineController.AnimalAnimationStates.Mistake, "dog");
		}

		RestartLetters();
		CheckForLevelCompleted();

        CheckForMistakesPopUp();
	}

    /// <summary>
    /// Called with true for an extra word found before and false for a new one. Only the panel text
    /// differs between the two.
    /// </summary>
    public void InvokeExtraWordCheerPanel (bool alreadyFound)
	{
		if(!alreadyFound)
			viewController.textExtraWordsCheerPanel.text = "Extra word found!";
		else
			viewController.textExtraWordsCheerPanel.text = "Extra word already found!";

        // Fast hack to reset the animator that additionaly is using time.deltaTime to work
        viewController.extraWordsCheerPanel.gameObject.SetActive (false);

        viewController.extraWordsCheerPanel.gameObject.SetActive (true);
    }

    /// <summary>
    /// Check if level has been completed
    /// </summary>
    public void CheckForLevelCompleted()
	{
        // Completion is decided by count rather than by matching words. Once completed words reach
        // combinationsCount, the saved progress for this level is reset before the level finishes.
        if (currentLevel.arrayWordsCompleted.Count >= currentLevel.combinationsCount)
        {
            currentLevel.RestartLevelSavedData();
            CompleteLevel();
        }
    }

    /// <summary>
    /// Counts consecutive combinations rejected as level words. A level word or any power-up sets
    /// it back to 0.
    /// </summary>
    public int mistakesInRow = 0;

    /// <summary>
    /// The popups fire only when the count is exactly 5 or 7. Each stores a PlayerPrefs key, so it
    /// appears once while that key exists. The hint button bounce is recomputed on every call: ten
    /// misses in a row with enough coins start it, and a power-up that resets the count and calls
    /// this method stops it.
    /// </summary>
    public void CheckForMistakesPopUp()
    {
        if (mistakesInRow == 5 && PlayerPrefs.GetInt("TutorialMistakeHintShowed", 0) == 0)
        {
            Debug.Log("Player did make 5 mistakes.");

            // Show popup asking if player wants to buy a hint
            if (StorageManager.GetCurrency(StorageManager.Currencies.Coins) >= AppConfig.pricePowerUp_Hint)
            {
                // Show message informing how to buy the hint
                PopUpMessageManager.OpenMessagePanel(false, "If you are stuck, remember that you can always use your coins to buy hints.", null, null, PanelMessage.MessageType.MistakeHintWithoutVideo);
            }
            else
            {
                // Show message informing how to buy the hint OR watch video to get more coins
                PopUpMessageManager.OpenMessagePanel(false, "If you are stuck, remember that you can always use your coins to buy hints. If you don't have enough, you can always watch a video to get more.", null, null, PanelMessage.MessageType.MistakeHintWithVideo);
            }

            PlayerPrefs.SetInt("TutorialMistakeHintShowed", 1);
        }
		if (mistakesInRow == 7 && PlayerPrefs.GetInt("TutorialMistakeSocialShowed", 0) == 0)
		{
            Debug.Log("Player did make 7 mistakes.");

            PopUpMessageManager.OpenMessagePanel(false, "Also remember that you can always ask a friend for help.", null, null, PanelMessage.MessageType.MistakeSocial);

            PlayerPrefs.SetInt("TutorialMistakeSocialShowed", 1);
        }

		// Check if player has enough to buy hint, make better button highlight
		if (mistakesInRow >= 10 && StorageManager.GetCurrency(StorageManager.Currencies.Coins) >= AppConfig.pricePowerUp_Hint)
		{
			animatorButtonHint.SetBool("Bouncing", true);
		}
		else
		{
			animatorButtonHint.SetBool("Bouncing", false);
		}
    }

	/// <summary>
	/// Complete current level and open screen victory
	/// </summary>
	void CompleteLevel()
	{		
		// Locks input, then decides rewards. A level above lastLevelUnlocked is a first clear and
		// earns rewardCoinsPerLevel. Reaching nextLevelForStarsReward also earns
		// rewardCoinsPerRegion and flags the region reward, and reaching nextLevelForRateUs flags
		// the rate prompt; LoadNextLevelDelay reads both flags.
		canPlay = false;

        AudioManager.PlaySound("Congratulations_Sfx");

		isRewardedLevel = false;
		
		// Player has reached new level, lets give him 25 coins
		if (currentLevelNumber > UserManager.lastLevelUnlocked)
		{
			isRewardedLevel = true;
			rewardPlayerAfterLevel = true;

			UserManager.SetLastLevelUnlocked(currentLevelNumber);
		}

		if (currentLevelNumber == UserManager.nextLevelForStarsReward)
		{
			regionCompletedWaitingForReward = true;

			Debug.Log("We got stars reward!!!");

			rewardPlayerAfterLevelForRegion = true;

			UserManager.IncreaseNextLevelForStarsReward();
		}

		if (currentLevelNumber == UserManager.nextLevelForRateUs)
		{
			WaitingForRateUs = true;

			UserManager.IncreaseNextLevelForRateUs();
		}

		// The balance is copied before any reward coins are added, so viewController holds the
		// pre-reward value when FakeCurrencyUI runs.
		viewController.fakeCurrencyValue = StorageManager.GetCurrency(StorageManager.Currencies.Coins);

		if (rewardPlayerAfterLevel)
		{
			StorageManager.AddCurrency(StorageManager.Currencies.Coins, AppConfig.rewardCoinsPerLevel);
			rewardPlayerAfterLevel = false;
		}
        
		if (rewardPlayerAfterLevelForRegion)
		{
			StorageManager.AddCurrency(StorageManager.Currencies.Coins, AppConfig.rewardCoinsPerRegion);
			rewardPlayerAfterLevelForRegion = false;
		}

		viewController.FakeCurrencyUI();

		// Invoked by name after 1.25 seconds, so renaming CompleteLevelDelay breaks this without
		// an error.
		Invoke("CompleteLevelDelay", 1.25f);
	}

	void CompleteLevelDelay()
	{
		viewController.ShowEndScreen(isRewardedLevel);

		AnalyticsManager.ReportEvent("LevelFinished", "levelId", currentLevelNumber);
	}

	public void ClaimExtraWordsReward()
	{
		viewController.HideAll();
		ballsMiniGameController.Initialize();

		AnalyticsManager.ReportEvent("ExtraWordsClaimed", "levelId", currentLevelNumber);
	}

	/// <summary>
	/// Puts every letter back to its unselected sprite and empties the selection, preview text and
	/// drawn line. Calling it twice in a row, as Update does after CheckWordCombination, leaves the
	/// same empty state.
	/// </summary>
	public void RestartLetters()
	{
		foreach (GameInputLetter g in lettersButtons)
		{
			g.Restart ();
		}

		lettersButtonsSelected.Clear ();
		wordCombination = string.Empty;
		viewController.UpdateWordPreviewCombination (wordCombination);

		lineViewController.ClearLinePositions ();
	}

	/// <summary>
	/// Moving back over a letter that is already picked does nothing. Example: picking c, a, t
	/// gives wordCombination "cat" and three line points. The sound is Apple1 or Apple2, because
	/// integer Random.Range excludes its upper bound.
	/// </summary>
	public void AddLetterToSelection(GameInputLetter letter)
	{
		if (!lettersButtonsSelected.Contains (letter))
		{
			lettersButtonsSelected.Add (letter);
			letter.SetSelected ();

			AudioManager.PlaySound("Apple" + Random.Range(1, 3));

			wordCombination += letter.letter;
			viewController.UpdateWordPreviewCombination (wordCombination);

			if (wordCombination.Length > maximumLettersCombined)
			{
				maximumLettersCombined = wordCombination.Length;
			}

			lineViewController.AddLinePosition (letter.targetPosition);
		}
	}

	public void OnPointerEnter(PointerEventData data, GameInputLetter letter)
	{
		if (!canPlay)
			return;

		AddLetterToSelection (letter);        
	}

	/// <summary>
	/// The fade animation plays first, and the scene change follows 1.1 seconds later through
	/// Invoke by name.
	/// </summary>
	public void LoadNextLevel()
	{
		panelFadeIn.Play("FadeIn");		
		Invoke("LoadNextLevelDelay", 1.1f);
    }
	/// <summary>
	/// Interstitials start at level 15. A pending region reward, or a pending rate prompt while the
	/// saved RateUs value is 0, sends the player to the level selector and leaves
	/// currentLevelNumber unchanged. After the last level, the static reachedAndCompletedLastLevel
	/// is set before the selector loads. Otherwise the level number is incremented and the Game
	/// scene reloads.
	/// </summary>
	public void LoadNextLevelDelay()
	{
		if (currentLevelNumber >= 15)
		{
			ShowInterstitial();
		}

		// Check if region was completed, player have to get stars!
		if (regionCompletedWaitingForReward)
		{
			LoadMapLevelSelector();
		}
		else if (PlayerPrefs.GetInt("RateUs", 0) == 0 && WaitingForRateUs)
		{
			LoadMapLevelSelector();
		}
		else
		{
			viewController.StopCurrencyAnimation();

			if (currentLevelNumber >= AppConfig.totalGameLevels)
			{
				reachedAndCompletedLastLevel = true;
				SceneManager.LoadScene("LevelSelector");
			}
			else
			{
				currentLevelNumber++;
				SceneManager.LoadScene("Game");
			}
		}
	}

	public void ShowInterstitial()
	{
		if (UserManager.NoAdsEnabled)
			return;

		AdsManager.TryToShowAdOnLevelLoad ();
	}

	public void WatchVideoForFreeCoins()
    {
    	AdsManager.ShowRewardedVideo (AdsManager.RewardTypes.FreeCoinsForVideo);
    }

	/// <summary>
	/// Example: from level 1 the number drops to 0 and is clamped back to 1, so level 1 reloads.
	/// </summary>
	public void LoadPreviousLevel()
	{
		currentLevelNumber--;

		if (currentLevelNumber <= 0)
    	 	currentLevelNumber = 1;

		viewController.StopCurrencyAnimation ();
		SceneManager.LoadScene("Game");
	}

	public void LoadMainHomeMenu()
	{
		AnalyticsManager.ReportEvent ("GoToMenuFromPause", "levelId", currentLevelNumber);

		viewController.StopCurrencyAnimation ();
		SceneManager.LoadScene("MainMenu");
	}

	public void LoadMapLevelSelector()
	{
		AnalyticsManager.ReportEvent ("GoToLevelSelectorFromPause", "levelId", currentLevelNumber);

		viewController.StopCurrencyAnimation ();
		SceneManager.LoadScene("LevelSelector");
	}

	/// <summary>
	/// Phrases are separated by commas, so a phrase cannot contain one. Without an asset the array
	/// keeps whatever value it already had.
	/// </summary>
	private void InitializeCheerPhrases()
	{
		if (cheerPanelPhrasesTextAsset == null)
		{
			Debug.LogWarning("No asset for cheer phrases");
			return;
		}

		cheerPanelPhrases = cheerPanelPhrasesTextAsset.text.Split(new char[] 
			{ ',' });
	}

	/// <summary>
	/// Random.Range(0,100) yields 0 to 99, so values 0 to 39 give a 40 percent chance. The sound
	/// played is CheerMessage1, 2 or 3.
	/// </summary>
	private void TryShowRandomCheerPhrase()
	{
		int randomValue = Random.Range(0,100);

		if (randomValue < 40)
		{
			AudioManager.PlaySound ("CheerMessage" + Random.Range(1,4).ToString());		

			viewController.ShowPanelCheer (cheerPanelPhrases[Random.Range (0, cheerPanelPhrases.Length)]);
		}
	}

	/// <summary>
	/// Positions are drawn without replacement, so the result is a permutation of the current
	/// targets. With three letters, the first picks from three positions, the second from the
	/// remaining two, and the last takes what is left. Only targetPosition changes; each letter's
	/// Update then glides it there.
	/// </summary>
	public void ShuffleLetterButtonsPositions()
	{
		List<Vector3> positions = new List<Vector3> ();

		foreach (GameInputLetter letter in lettersButtons)
		{
			positions.Add (letter.targetPosition);
		}

		foreach (GameInputLetter letter in lettersButtons)
		{
			int randomIndex = Random.Range (0, positions.Count);
			Vector3 position = positions [randomIndex];
			positions.RemoveAt (randomIndex);

			letter.targetPosition = position;
		}

        AudioManager.PlaySound ("Shuffle_Letters");
	}

	/// <summary>
	/// The coins are charged first, and a failed charge opens the shop instead. After the hint,
	/// mistakesInRow is reset and the popup check runs again, which also stops the hint button
	/// bounce.
	/// </summary>
	public void CallPowerUp_RevealLetter()
	{
		if (!canPlay)
			return;

		if (!StorageManager.ConsumeCurrency (StorageManager.Currencies.Coins, AppConfig.pricePowerUp_Hint)) {
			viewController.OpenShop ();
			return;
		}

		AudioManager.PlaySound ("PowerUp1");

		currentLevel.CallPowerUp_Hint();

        mistakesInRow = 0;
        CheckForMistakesPopUp();
    }

	/// <summary>
	/// Follows the same flow as CallPowerUp_RevealLetter, charging the word price.
	/// </summary>
	public void CallPowerUp_RevealWord()
	{
		if (!canPlay)
			return;

		if (!StorageManager.ConsumeCurrency (StorageManager.Currencies.Coins, AppConfig.pricePowerUp_Word)) {
			viewController.OpenShop ();
			return;
		}

		AudioManager.PlaySound ("PowerUp3");

        currentLevel.CallPowerUp_RevealWord();

        mistakesInRow = 0;
        CheckForMistakesPopUp();
    }

	/// <summary>
	/// Returns before charging when every first letter is already visible, so no coins are spent
	/// for nothing.
	/// </summary>
	public void CallPowerUp_FirstLetter()
	{
		if (!canPlay)
			return;

		// Don't do nothing if all first letters are visible
		if (currentLevel.CheckIfAllFirstLettersAreVisible ())
			return;
        
		if (!StorageManager.ConsumeCurrency (StorageManager.Currencies.Coins, AppConfig.pricePowerUp_FirstLetter))
		{
			viewController.OpenShop ();
			return;
		}

		AudioManager.PlaySound ("PowerUp2");

        currentLevel.CallPowerUp_FirstLetters ();

		// The current combination is rechecked with mistake feedback muted. mistakesInRow is reset
		// only after the recheck, so a miss counted during it does not remain.
		animalsDontReactToMistakes = true;
        CheckWordCombination();
		animalsDontReactToMistakes = false;

        mistakesInRow = 0;
    }

	/// <summary>
	/// Static so they survive the scene load into the level selector. Start clears them when a Game
	/// scene begins.
	/// </summary>
	public static bool regionCompletedWaitingForReward;
    public static bool WaitingForRateUs;

	/// <summary>
	/// Set only when the final level is finished through LoadNextLevelDelay; nothing in this class
	/// clears it.
	/// </summary>
	public static bool reachedAndCompletedLastLevel = false;

	public bool rewardPlayerAfterLevel = false;
	public bool rewardPlayerAfterLevelForRegion = false;
	private bool animalsDontReactToMistakes = false;

    /// <summary>
    /// Social Share:
    /// Share the game encite another user to play via the current
    /// used plataform social.
    /// </summary>
    public void SocialShareGame()
	{
		SocialManager.ShareGame ("I'm playing Word Farm Animal Kingdom! Come and join me!");
        AnalyticsManager.ReportEvent("SocialEvent", "eventType", "ShareGame");
    }

	/// <summary>
	/// Social Ask For Help:
	/// Share the level screenshot and encites another user to play
	/// via the current used plataform social.
	/// </summary>
    public void SocialAskForHelp()
	{
		// Stopping by name first means a repeated tap restarts the share rather than running two
		// at once. StopCoroutine with a string stops only coroutines started with a string, which
		// is why both calls use the name.
		StopCoroutine ("SocialAskForHelpCoroutine");
		StartCoroutine ("SocialAskForHelpCoroutine");
    }

	/// <summary>
	/// Coroutine - Social Ask For Help
	/// </summary>
	IEnumerator SocialAskForHelpCoroutine()
	{
		viewController.OpenMainGame();
		// The main game view is opened and the frame allowed to finish rendering before the
		// screenshot is taken, so the capture shows the level.
		yield return new WaitForEndOfFrame();
		screenshotManager.ShareScreenshotWithText ("Please help me with this level in Word Farm Animal Kingdom! https://appurl.io/jg2bnsqs");
        AnalyticsManager.ReportEvent("SocialEvent", "eventType", "AskForHelpWithScreenshot");
    }

	/// <summary>
	/// Social Invite Friends:
	/// Opens the friend list to the current user as your plataform
	/// social mechanics to send a broacast message with your URL energy
	/// make your user to download the game to get a reward of 250 coins
	/// to join the game.
	/// </summary>
    public void SocialInviteFriends()
	{
        SocialManager.InviteFriends();
        AnalyticsManager.ReportEvent("SocialEvent", "eventType", "FriendsInvite");
    }

	/// <summary>
	/// TESTS ONLY:
	/// Add 100 Coins
	/// </summary>
	public void Add100Coins()
	{
		StorageManager.AddCurrency (StorageManager.Currencies.Coins, 100);
	}

	/// <summary>
	/// Set by CompleteLevel and read by CompleteLevelDelay to tell the end screen whether this
	/// clear paid a reward.
	/// </summary>
	bool isRewardedLevel = false;

    public Animator animatorButtonHint;
}
