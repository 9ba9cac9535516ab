/*
 * Runs a three-pot shell game whose outcome clears the player's extra words. Initialize shows the
 * gift over a random pot and schedules StartRandomizing at 5 seconds and FinishRandomizing at 9
 * seconds. Between those two calls, RandomizePositions reshuffles the pots' target slots every
 * 0.25 seconds while Update glides each pot toward its target. The player then calls SelectPot,
 * which reveals the gift at giftPosition and offers a claim, a retry through a rewarded video, or
 * giving up. gameState gates both the reshuffle loop and the movement in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BallsMiniGameController : MonoBehaviour {

    public enum GameStates {
        Intro,
        Randomizing,
        Waiting,
        End
    }

    [System.Serializable]
    public class MiniGamePot
    {
        public GameObject potGo;
        public Vector3 targetPosition;
    }


    public GameObject panelBallsGame;
    public MiniGamePot[] pots;
    public Vector3[] initialPotPositions;

    public Animator potsAnimator;

    public GameObject buttonsSelect;

    public GameObject giftGo;

    public GameObject buttonTryAgain;
    public GameObject buttonGiveUp;
    public GameObject buttonClaim;
    public GameObject panelResult;
    public Text panelResultText;

    /// <summary>
    /// Index into initialPotPositions of the slot holding the gift; SelectPot compares it with the
    /// chosen slot id.
    /// </summary>
    public int giftPosition;

    int rewardCoins = AppConfig.rewardCoinsPerExtraWords;
    /// <summary>
    /// Fixed z given to the gift each time it is repositioned.
    /// </summary>
    float cameraZposition = 90f;
    public GameStates gameState;

	// Use this for initialization
	void Start () {

        // Captures the three slot positions from the scene layout once; every shuffle rearranges
        // these same positions.
        initialPotPositions = new Vector3[3];
        for (int i = 0; i < 3; i++) {
            initialPotPositions[i] = pots[i].potGo.transform.position;
        }

        panelBallsGame.SetActive(false);
	}

    public void Initialize()
    {



        panelBallsGame.SetActive(true);

        gameState = GameStates.Intro;
        buttonsSelect.SetActive(false);
        panelResult.SetActive(false);

        giftGo.SetActive(true);
        // The animator drives the intro. It is switched off in StartRandomizing so it no longer
        // drives the pots while Update moves them.
        potsAnimator.enabled = true;
        potsAnimator.Play("Start");

        // Random.Range(int, int) excludes its upper bound, so the gift is shown over slot 0, 1 or
        // 2.
        giftGo.transform.position = new Vector3(initialPotPositions[Random.Range(0, 3)].x, giftGo.transform.position.y, cameraZposition);

        Invoke("StartRandomizing", 5);
        Invoke("FinishRandomizing", 9);

        buttonTryAgain.SetActive(false);
        buttonGiveUp.SetActive(false);
        buttonClaim.SetActive(false);
    }

    public void StartRandomizing()
    {
        gameState = GameStates.Randomizing;
        giftGo.SetActive(false);

        potsAnimator.enabled = false;

        // The winning slot is drawn here, separately from the slot the gift was shown over in
        // Initialize.
        giftPosition = Random.Range(0, 3);

        RandomizePositions();

    }

    public void FinishRandomizing()
    {
        gameState = GameStates.Waiting;
        Invoke("ShowSelectButtons", 1);
    }

    void ShowSelectButtons()
    {
        buttonsSelect.SetActive(true);
    }

    void RandomizePositions()
    {
        AudioManager.PlaySound("Word_Mistake");

        // Works on a copy so initialPotPositions keeps the original slot order, which SelectPot
        // uses to place the gift.
        Vector3[] initialPositionsClone = new Vector3[3];

        for (int i = 0; i < 3; i++)
        {
            initialPositionsClone[i] = initialPotPositions[i];
        }

        initialPositionsClone = ShufflePositions(initialPositionsClone);

        int potIndex = 0;
        foreach (MiniGamePot pot in pots)
        {

            pot.targetPosition = initialPositionsClone[potIndex];
            potIndex++;
        }

        // Reschedules itself only while randomizing, so roughly 16 shuffles happen in the 4
        // seconds before FinishRandomizing changes the state.
        if(gameState == GameStates.Randomizing)
            Invoke("RandomizePositions",0.25f);
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: each index i swaps with a random index from i to the end, and
    /// the same array is returned.
    /// </summary>
    public Vector3[] ShufflePositions(Vector3[] positions)
    {

        for (int i = 0; i < positions.Length; i++)
        {
            var temp = positions[i];
            int randomIndex = Random.Range(i, positions.Length);
            positions[i] = positions[randomIndex];
            positions[randomIndex] = temp;
        }

        return positions;
    }

    public void SelectPot(int potId)
    {
        bool success = false;
        gameState = GameStates.End;

        buttonsSelect.SetActive(false);
        giftGo.transform.position = new Vector3(initialPotPositions[giftPosition].x, giftGo.transform.position.y, cameraZposition);
        giftGo.SetActive(true);


        if (potId == giftPosition)
        {
            Debug.Log("Success");
          
            success = true;

        }
        else
        {
            Debug.Log("Fail!");
          
        }

        // Re-enabled so the Reveal animation can play over the pots.
        potsAnimator.enabled = true;
        potsAnimator.Play("Reveal");


        if (success)
        {
            panelResultText.text = "You win!";

            buttonTryAgain.SetActive(false);
            buttonGiveUp.SetActive(false);
            buttonClaim.SetActive(true);
            AudioManager.PlaySound("Congratulations_Sfx");
        }
        else
        {
            panelResultText.text = "Unlucky!";

            buttonTryAgain.SetActive(true);
            buttonGiveUp.SetActive(true);
            buttonClaim.SetActive(false);
            AudioManager.PlaySound("Wrong_A_Ui_Sfx");
        }

        panelResult.SetActive(true);

    }

    public void TryAgainWithVideo()
    {
        AdsManager.ShowRewardedVideo(AdsManager.RewardTypes.TryBallGameAgain);
    }

    public void RestartGame()
    {
        Initialize();
    }

    public void GiveUp()
    {
        UserManager.CleanExtraWords();

        panelBallsGame.SetActive(false);
    }


    public void ClaimReward()
    {
        // Stores the balance before the reward is added, so the counter animation runs from the
        // old total to the new one, e.g. 400 to 500.
        GameController.instance.viewController.fakeCurrencyValue = StorageManager.GetCurrency(StorageManager.Currencies.Coins);

        GameController.instance.viewController.GenerateFloatingCoinsToCurrencyIcon(20, buttonClaim.transform.position, 100);
        GameController.instance.viewController.StartCurrencyAnimation();
        UserManager.CleanExtraWords();
        StorageManager.AddCurrency(StorageManager.Currencies.Coins, rewardCoins);
        AnalyticsManager.ReportEvent("ExtraWordsGameSuccess", string.Empty, string.Empty);

        AudioManager.PlaySound("Coin");
        panelBallsGame.SetActive(false);
    }


    private void Update()
    {
        // Each frame moves a pot by a share of its remaining distance, given by Time.deltaTime *
        // 16. At 60 frames per second that is about a quarter, so the pots ease into their slots.
        if (gameState == GameStates.Randomizing || gameState == GameStates.Waiting)
        {
            foreach (MiniGamePot pot in pots)
            {
                pot.potGo.transform.position = Vector3.Lerp(pot.potGo.transform.position, pot.targetPosition, Time.deltaTime * 16);
            }
        }
    }
}
