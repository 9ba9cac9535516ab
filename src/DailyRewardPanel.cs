/*
 * Runs a daily-reward word puzzle. On enable it picks or restores a word from PlayerPrefs,
 * scrambles its letters into the container, ticks the boxes of earlier days and subscribes to
 * letter drag ends. Dropped letters are reinserted by ReattachLetter according to pointer x, so
 * the child order of scrambledWordsContainer is the player's answer. On a match, CheckAnswer
 * credits the reward, animates the currency, ticks today's box, clears the unclaimed flag,
 * advances the stored day and closes the panel after three seconds. The "UnclaimedDailyReward"
 * flag keeps the same word across reopenings until it is solved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPanel : MonoBehaviour
{
    public int day;
    public StorageManager.Currencies typeReward;
    public int reward;
    public string answer;

    public GameObject Letter;
    public GameObject scrambledWordsContainer;
    public GameObject cheerPanel;
    public List<GameObject> buttons;

    public Text textCheerPanel;
    public Text textDay;
    public Text textReward;

    public GameObject iconCoinReward;
    public GameObject iconStarReward;

    public TextAsset answersText;
    int indexAnswerLetter;

    private List<TickBox> tickBoxes = new List<TickBox>();
    public GameObject tickBoxesParent;

    /// <summary>
    /// Set once the correct answer is accepted, so later CheckAnswer or SkipReward calls in the
    /// same showing return early; cleared on each enable.
    /// </summary>
    private bool claimedReward;

    private void OnEnable()
    {
        claimedReward = false;

        // A flag of 0 means the last word was solved or none was ever shown, so a fresh word is
        // drawn and saved. Otherwise the saved word is reused, so closing and reopening does not
        // reroll the puzzle.
        if (PlayerPrefs.GetInt("UnclaimedDailyReward", 0) == 0)
        {
            answer = GetRandomAnswer();
            PlayerPrefs.SetString("DailyRewardWord", answer);
        }
        else
        {
            //Retrive last word
            answer = PlayerPrefs.GetString("DailyRewardWord", GetRandomAnswer());
        }


        // Stays 1 until CheckAnswer resets it to 0 on a correct answer; SkipReward leaves it at 1,
        // so the same word comes back next time.
        PlayerPrefs.SetInt("UnclaimedDailyReward", 1);

        // Old letters are removed before new ones are made; Destroy is deferred to the end of the
        // frame, so both sets are children of the container during this frame.
        CleanUpPuzzle();
        SetUpPuzzle();
        textDay.text = "Day " + day;
        textReward.text = "x" + reward;

        iconCoinReward.SetActive(false);
        iconStarReward.SetActive(false);

        if (typeReward == StorageManager.Currencies.Coins)
        {
            iconCoinReward.SetActive(true);
        }
        else if (typeReward == StorageManager.Currencies.Stars)
        {
            iconStarReward.SetActive(true);
        }

        // Boxes are matched to days by their order under tickBoxesParent: for day 3, the first two
        // boxes (days 1 and 2) are initialized ticked and the rest unticked.
        int daysIterator = 1;
        foreach (var item in tickBoxesParent.transform.GetComponentsInChildren<TickBox>())
        {
            if (day > daysIterator)
            {
                item.Initialize(true);
            }
            else if (day <= daysIterator)
            {
                item.Initialize(false);
            }

            tickBoxes.Add(item);

            daysIterator += 1;
        }

        cheerPanel.SetActive(false);
        EnableButtons();

        // Subscribed here and removed in OnDisable, so only an active panel reacts to letters
        // being dropped.
        LetterResult.OnEndDragLetter += ReattachLetter;
    }

    private void OnDisable()
    {
        LetterResult.OnEndDragLetter -= ReattachLetter;
    }

    public void EnableButtons()
    {
        foreach (GameObject item in buttons)
        {
            item.SetActive(true);
        }
    }
    public void DisableButtons()
    {
        foreach (GameObject item in buttons)
        {
            item.SetActive(false);
        }
    }


    public string GetRandomAnswer()
    {
        // Answers are a comma-separated list in the text asset, and any spaces around commas stay
        // part of the word. The integer Random.Range excludes its upper bound, so any index from 0
        // to Length-1 can be chosen.
        string[] answers = answersText.text.Split(',');
        return answers[Random.Range(0, answers.Length)];
    }

    public void CleanUpPuzzle()
    {
        indexAnswerLetter = 0;

        foreach (Transform trans in scrambledWordsContainer.transform)
        {
            Destroy(trans.gameObject);
        }
    }

    public void SetUpPuzzle()
    {
        // The letters are shuffled in place and each becomes one child of the container in
        // shuffled order; that order is the starting answer.
        char[] charArr = answer.ToCharArray();

        UserManager.RandomizeArray(charArr);

        foreach (char letter in charArr)
        {
            GameObject letterGO = GameObject.Instantiate(Letter, scrambledWordsContainer.transform);


            LetterResult letterCom = letterGO.GetComponent<LetterResult>();
            letterCom.Initialize(letter.ToString(), false);

            letterCom.SetVisible(true);
        }
    }

    public void CheckAnswer()
    {
        if (claimedReward)
        {
            return;
        }

        AudioManager.PlaySound("Button_1");

        string result = string.Empty;
        // The answer is each child's letter joined in sibling order, so moving letters with
        // ReattachLetter changes the result.
        foreach (Transform trans in scrambledWordsContainer.transform)
        {
            result += trans.GetComponent<LetterResult>().letterStr;
        }
        Debug.Log("The user answered with :" + result);

        if (result == answer)
        {
            // Show cheer
            ShowCheer(true);
            Debug.Log("The answer is correct!");

            // Init updated values
            MenuController.instance.fakeCurrencyValueCoins = StorageManager.GetCurrency(StorageManager.Currencies.Coins);
            // Both values are read before AddCurrency runs, so they hold the balances from before
            // the reward.
            MenuController.instance.fakeCurrencyValueStars = StorageManager.GetCurrency(StorageManager.Currencies.Stars);
            // Update Bank and UI
            StorageManager.AddCurrency(typeReward, reward);
            MenuController.instance.UpdateCurrencyUI();
            MenuController.instance.StartCurrencyAnimation();


            if (typeReward == StorageManager.Currencies.Coins)
            {
                MenuController.instance.GenerateFloatingCoinsToCurrencyIcon(reward, transform.position);
            }
            else if (typeReward == StorageManager.Currencies.Stars)
            {
                MenuController.instance.GenerateFloatingStarsToCurrencyStar(reward, transform.position);
            }

            DisableButtons();

            // ClosePanel runs after 3 seconds; meanwhile the buttons are hidden and claimedReward
            // blocks a second claim.
            Invoke("ClosePanel", 3f);

            claimedReward = true;
            // Called before day++, so tickBoxes[day - 1] is the box of the day just claimed:
            // claiming day 3 ticks index 2.
            ShowAndPopAnimationTick();


            PlayerPrefs.SetInt("UnclaimedDailyReward", 0);

            // Update day
            day++;
            // UpdateRewardDay wraps 8 back to 1, so the stored cycle runs 1 to 7; claiming day 7
            // stores 1.
            UpdateRewardDay();

            AnalyticsManager.ReportEvent("DailyRewardShow", "result", "Completed");
        }
        else
        {
            ShowCheer(false);
            Debug.Log("The answer is incorrect");
        }
    }

    public void SkipReward()
    {
        if (claimedReward)
        {
            return;
        }

        AnalyticsManager.ReportEvent("DailyRewardShow", "result", "Skipped");
        ClosePanel();
    }

    private void UpdateRewardDay()
    {
        if (day > 7)
        {
            day = 1;
        }

        // Only the stored value changes; the open panel's day text stays until the panel is
        // enabled again.
        PlayerPrefs.SetInt("dailyRewardDay", day);
    }

    public void ClosePanel()
    {
        AudioManager.PlaySound("Button_1");
        MenuController.instance.UpdateDailyRewardButton();
        gameObject.SetActive(false);
    }

    public void ShowCheer(bool CorrectOrIncorrect)
    {
        // Deactivated first, so the SetActive(true) below is a fresh activation each time, even
        // when the cheer was already showing.
        cheerPanel.SetActive(false);
        if (CorrectOrIncorrect == true)
        {
            AudioManager.PlaySound("Congratulations_Sfx");

            textCheerPanel.text = "Fantastic!";
        }
        else
        {
            AudioManager.PlaySound("Word_Mistake");
            textCheerPanel.text = "Try again!";
        }

        cheerPanel.SetActive(true);
    }

    public void ReattachLetter(GameObject letterDragged, float mousePosX)
    {
        // Counts container children whose x is at or left of the pointer, and that count becomes
        // the new sibling index. With letters at x 0, 100 and 200 and the pointer at 150, the
        // count is 2 and the letter lands third.
        int letterDraggedSiblingIndex = 0;
        int letterDraggedSiblingIndexOriginal = letterDragged.transform.GetSiblingIndex();
        foreach (Transform containerChild in scrambledWordsContainer.transform)
        {
            if (mousePosX < containerChild.transform.position.x)
            {
                break;
            }

            letterDraggedSiblingIndex++;
        }

        letterDragged.transform.SetParent(scrambledWordsContainer.transform);

        letterDragged.transform.SetSiblingIndex(letterDraggedSiblingIndex);

        // The sound plays only when the drop changed the letter's position.
        if (letterDraggedSiblingIndexOriginal != letterDragged.transform.GetSiblingIndex())
        {
            AudioManager.PlaySound("Button-004");
        }

    }

    public void ShowAndPopAnimationTick()
    {
        tickBoxes[day - 1].ShowTick();
    }
}
