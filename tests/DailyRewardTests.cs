using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The saved time is when the next reward falls due; the main menu compares it with the server's.
public class DailyRewardTests : GameTest
{
    static DailyRewardPanel Panel
    {
        get { return MenuController.instance.panelDailyReward; }
    }

    /// <summary>
    /// A negative number of hours puts the due time in the future.
    /// </summary>
    static void DueSince(double hours, int day)
    {
        // Day, hour, minute and second are written without zero padding, the same way the game
        // writes them.
        PlayerPrefs.SetString("lastDailyRewardTime", DateTime.Now.AddHours(-hours).ToString("yyyy-MM-d H:m:s"));
        PlayerPrefs.SetInt("dailyRewardDay", day);
    }

    static void StartDueSince(double hours, int day)
    {
        DueSince(hours, day);
        Boot();
        // The panel may open a few frames after the boot, so the test waits for it.
        RunUntil(() => Panel.gameObject.activeSelf);
    }

    static string Letters()
    {
        return string.Concat(Panel.scrambledWordsContainer.transform.Cast<Transform>().Select(t => t.GetComponent<LetterResult>().letterStr));
    }

    // Drags each letter of the word, in turn, past the right end of the row.
    static void PutInOrder()
    {
        string answer = Panel.answer;
        // The pointer sits at the right edge of the screen, so each dropped letter goes after all
        // the others.
        Input.mousePosition = new Vector3(Screen.width, 300, 0);
        for (int i = 0; i < answer.Length; i++)
        {
            // Each placed letter moves to the end of the row, so only the first Length - i
            // children are still unplaced. Searching only those keeps a repeated letter from being
            // picked again once it is in place.
            LetterResult letter = Panel.scrambledWordsContainer.transform.Cast<Transform>().Take(answer.Length - i)
                .Select(t => t.GetComponent<LetterResult>()).First(l => l.letterStr == answer[i].ToString());
            letter.BeginDrag();
            letter.Drag();
            letter.EndDrag();
        }
    }

    [Fact]
    public void ADueRewardOpensOnItsDayAndTheWordInOrderPays()
    {
        StartDueSince(1, 3);
        Assert.Equal("Day 3", Panel.textDay.text);
        // Day 3 pays 75 coins.
        Assert.Equal("x75", Panel.textReward.text);
        Assert.True(Panel.iconCoinReward.activeSelf && !Panel.iconStarReward.activeSelf);
        // The boxes for days 1 and 2 are ticked; today's box is not ticked yet.
        Assert.Equal(new[] { true, true, false }, Panel.tickBoxesParent.GetComponentsInChildren<TickBox>().Take(3).Select(box => box.tick.activeSelf));
        Assert.Equal(Panel.answer.OrderBy(c => c), Letters().OrderBy(c => c));
        // The scramble never matches the answer, so the first check must fail.
        Assert.NotEqual(Panel.answer, Letters());
        Panel.CheckAnswer();
        Assert.Equal("Try again!", Panel.textCheerPanel.text);

        PutInOrder();
        Assert.Equal(Panel.answer, Letters());
        Panel.CheckAnswer();
        Assert.Equal("Fantastic!", Panel.textCheerPanel.text);
        Assert.True(Panel.tickBoxesParent.GetComponentsInChildren<TickBox>()[2].tick.activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("dailyRewardDay"));
        Assert.Equal(0, PlayerPrefs.GetInt("UnclaimedDailyReward"));
        // Claiming a reward schedules the next reminder one day ahead.
        Assert.Contains("scheduled id 0 in 1.00:00:00: Your daily challenge is ready.", Log);
        Step(31);
        Assert.False(Panel.gameObject.activeSelf);
        // 50 starting coins plus the 75 from day 3 make 125.
        Assert.Equal("125", MenuController.instance.textCurrencyCoins.text);
    }

    [Fact]
    public void TheSeventhDayPaysThreeStarsAndTheStreakStartsAgain()
    {
        StartDueSince(1, 7);
        Assert.Equal("x3", Panel.textReward.text);
        Assert.True(Panel.iconStarReward.activeSelf);

        PutInOrder();
        Panel.CheckAnswer();
        Assert.Equal(3, StorageManager.GetCurrency(StorageManager.Currencies.Stars));
        Assert.Equal(50, StorageManager.GetCurrency(StorageManager.Currencies.Coins));
        Assert.True(Panel.tickBoxesParent.GetComponentsInChildren<TickBox>()[6].tick.activeSelf);
        // After the seventh day the streak goes back to day 1.
        Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardDay"));
    }

    [Fact]
    public void ARewardLeftUnclaimedOrADayLateStartsAgainAtDayOne()
    {
        // A reward that fell due 25 hours ago is more than a day late, so the streak restarts at
        // day 1 with 25 coins.
        StartDueSince(25, 4);
        Assert.Equal("Day 1", Panel.textDay.text);
        Assert.Equal("x25", Panel.textReward.text);
        string word = Panel.answer;
        // Skipping marks the reward unclaimed. The menu button then reopens the same word.
        Panel.SkipReward();
        Assert.Equal(1, PlayerPrefs.GetInt("UnclaimedDailyReward"));
        Step(21);
        Assert.True(MenuController.instance.dailyRewardButton.activeSelf);
        MenuController.instance.OpenPanelDailyReward();
        Assert.Equal(word, Panel.answer);

        // The reward is due only an hour ago here, but the unclaimed flag still restarts the
        // streak at day 1.
        DueSince(1, 4);
        Load("MainMenu");
        RunUntil(() => Panel.gameObject.activeSelf);
        Assert.Equal("Day 1", Panel.textDay.text);
        Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardDay"));
    }

    [Fact]
    public void NoRewardOpensBeforeItIsDue()
    {
        Boot();
        // A first start saves a due time one day ahead and opens nothing.
        RunUntil(() => PlayerPrefs.HasKey("lastDailyRewardTime"));
        Assert.False(Panel.gameObject.activeSelf);
        DateTime due = DateTime.Parse(PlayerPrefs.GetString("lastDailyRewardTime"));
        Assert.InRange((due - DateTime.Now).TotalHours, 23.9, 24);

        // The reward falls due an hour from now. The logged difference is negative, and the day
        // stays as saved.
        DueSince(-1, 2);
        Load("MainMenu");
        RunUntil(() => Log.Contains("Difference between dates: -"));
        Assert.False(Panel.gameObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("dailyRewardDay"));
    }
}
