/*
 * Plays levels through GameController by dragging across letter buttons. It checks found words,
 * mistakes in a row and their tip messages, and coin and star payouts. It also covers the
 * power-ups, extra words, and the balls mini-game that extra words unlock. Every test starts from
 * 50 coins. StartBallGame fills the extra-word jar, claims it, and steps through the mini-game's
 * Intro, Randomizing and Waiting phases until a pot can be chosen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Level 1 is "now" with one row "now,own"; level 2 is "star" with the rows "rat,art" and "star";
// level 10 is "flower" with the rows "flower", "wolf,flow" and "lower".
public class PlayTests : GameTest
{
    static GameController Game
    {
        get { return GameController.instance; }
    }

    static int Coins
    {
        get { return StorageManager.GetCurrency(StorageManager.Currencies.Coins); }
    }

    [Fact]
    public void PlayingALevelRevealsItsWordsPaysAndOpensTheNextLevel()
    {
        PlayLevel(1);
        Assert.Equal("Level 1", Game.viewController.textLevelNumber.text);
        // Three letter buttons, one for each of n, o and w.
        Assert.Equal(3, Game.lettersButtons.Count);

        Drag("now");
        Assert.Equal(new[] { "now" }, Game.currentLevel.arrayWordsCompleted);
        Assert.True(Game.currentLevel.levelWords[0].cells.All(cell => cell.isVisible && cell.textLetter.enabled));
        // A found word clears the current combination.
        Assert.Equal(string.Empty, Game.wordCombination);
        // Giving a found word again counts as a mistake.
        Drag("now");
        Assert.Equal(1, Game.mistakesInRow);
        Drag("own");

        // The last word stops play. Thirteen frames later the end screen shows with its reward: 75
        // coins, which is 50 plus 25, and level 1 becomes the last unlocked.
        Assert.False(Game.canPlay);
        Step(13);
        Assert.True(Game.viewController.panelEndScreen.activeSelf);
        Assert.True(Game.viewController.panelEndScreenCoinsReward.activeSelf);
        Assert.Equal(75, Coins);
        Assert.Equal(1, UserManager.lastLevelUnlocked);

        Game.LoadNextLevel();
        Step(12);
        WaitForLevel();
        Assert.Equal("Level 2", Game.viewController.textLevelNumber.text);
    }

    [Fact]
    public void ALevelWhoseSceneHasNoDogStillOpens()
    {
        Boot();
        GameController.currentLevelNumber = 1;
        SceneManager.LoadScene("Game");
        Step();
        // The dog controller is removed after the scene loads but before the level starts, and the
        // level must still become playable.
        Find<GameController>().dogSpineController = null;
        WaitForLevel();
        Assert.True(Game.canPlay);
    }

    [Fact]
    public void TheRegionLevelPaysCoinsAndStarsAndLeadsToTheMap()
    {
        PlayLevel(10);

        Drag("flower");
        Drag("wolf");
        Drag("flow");
        Drag("lower");
        Step(13);

        // 50 starting coins, 25 for the level and 100 more make 175, plus 3 stars. The next star
        // reward moves to level 20, and Next leads to the map.
        Assert.Equal(50 + 25 + 100, Coins);
        Assert.Equal(3, StorageManager.GetCurrency(StorageManager.Currencies.Stars));
        Assert.Equal(20, UserManager.nextLevelForStarsReward);
        Game.LoadNextLevel();
        Step(13);
        Assert.Equal("LevelSelector", Scene);
    }

    [Fact]
    public void AReplayedLevelPaysNothingAndThePreviousLevelStopsAtOne()
    {
        // With level 5 already unlocked, level 1 is a replay: the end screen has no reward and
        // coins stay at 50. Previous from level 1 stays on level 1.
        PlayerPrefs.SetInt("lastLevelUnlocked", 5);
        PlayLevel(1);

        Drag("now");
        Drag("own");
        Step(13);

        Assert.True(Game.viewController.panelEndScreen.activeSelf);
        Assert.False(Game.viewController.panelEndScreenCoinsReward.activeSelf);
        Assert.Equal(50, Coins);
        Game.LoadPreviousLevel();
        Step(2);
        WaitForLevel();
        Assert.Equal(1, GameController.currentLevelNumber);
    }

    [Fact]
    public void MistakesInARowOpenTheirTipsOnce()
    {
        PlayLevel(2);
        // Five mistakes in a row open the hint tip. Two more queue the social tip behind it.
        for (int i = 0; i < 5; i++)
        {
            Drag("ts");
        }
        PanelMessage panel = PopUpMessageManager.panelMessage;
        Assert.True(panel.bottomMistakeHintWithoutVideo.activeSelf);
        Drag("ts");
        Drag("ts");
        Assert.Equal(PanelMessage.MessageType.MistakeSocial, panel.followingMessages.Single().messageType);
        panel.Continue();
        Assert.True(panel.bottomMistakeSocial.activeSelf);
        panel.Continue();

        // Three more mistakes make the hint button bounce. A correct word resets the count and
        // stops the bounce, and seven later mistakes open no tip again.
        Drag("ts");
        Drag("ts");
        Drag("ts");
        Assert.True(Game.animatorButtonHint.GetBool("Bouncing"));
        Drag("rat");
        Assert.Equal(0, Game.mistakesInRow);
        Assert.False(Game.animatorButtonHint.GetBool("Bouncing"));
        for (int i = 0; i < 7; i++)
        {
            Drag("ts");
        }
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void PowerUpsSpendCoinsOrOpenTheShop()
    {
        PlayLevel(2);
        LevelClass level = Game.currentLevel;

        // Revealing a letter costs 25, from 50 down to 25, and shows only the first cell of the
        // first word.
        Game.CallPowerUp_RevealLetter();
        Assert.Equal(25, Coins);
        Assert.True(level.levelWords[0].cells[0].isVisible);
        Assert.False(level.levelWords[0].cells[1].isVisible);

        // 25 coins are too few to reveal a word, so the shop opens instead. With 200 coins, the
        // word costs 50 and completes rat. First letters then cost 100, and a second call, with
        // all first letters already shown, costs nothing.
        Game.CallPowerUp_RevealWord();
        Assert.Equal(25, Coins);
        Assert.True(ShopManager.panelShop.gameObject.activeSelf);
        Assert.Empty(level.arrayWordsCompleted);

        StorageManager.AddCurrency(StorageManager.Currencies.Coins, 175);
        Game.CallPowerUp_RevealWord();
        Assert.Equal(150, Coins);
        Assert.Equal(new[] { "rat" }, level.arrayWordsCompleted);
        Game.CallPowerUp_FirstLetter();
        Assert.Equal(50, Coins);
        Assert.True(level.CheckIfAllFirstLettersAreVisible());
        Game.CallPowerUp_FirstLetter();
        Assert.Equal(50, Coins);

        // Shuffling keeps the same set of positions, compared sorted by x, but changes which
        // button holds which.
        Vector3[] before = Game.lettersButtons.Select(l => l.targetPosition).ToArray();
        Game.ShuffleLetterButtonsPositions();
        Vector3[] after = Game.lettersButtons.Select(l => l.targetPosition).ToArray();
        Assert.NotEqual(before, after);
        Assert.Equal(before.OrderBy(p => p.x), after.OrderBy(p => p.x));
    }

    [Fact]
    public void AnExtraWordFillsTheJarOnceAndShowsTheBallGameAtTheObjective()
    {
        PlayLevel(1);
        // Starting at 23, one new extra word gives 24 and a second gives 25, the count at which
        // the ball game button shows.
        UserManager.extraWords = 23;

        Drag("won");
        Assert.Equal(24, UserManager.extraWords);
        Assert.Equal("24", Game.viewController.textMyExtraWords.text);
        Assert.Equal("Extra word found!", Game.viewController.textExtraWordsCheerPanel.text);
        Assert.False(Game.viewController.buttonPlayBallGame.activeSelf);
        // A repeated extra word adds nothing.
        Drag("won");
        Assert.Equal(24, UserManager.extraWords);
        Assert.Equal("Extra word already found!", Game.viewController.textExtraWordsCheerPanel.text);

        Drag("on");
        // The count is saved under extraWords, and at 25 the ball game button appears.
        Assert.Equal(25, PlayerPrefs.GetInt("extraWords"));
        Assert.True(Game.viewController.buttonPlayBallGame.activeSelf);
    }

    [Fact]
    public void AWordListThatFailedToCopyIsCopiedAtTheNextLevel()
    {
        Boot();
        // A temporary data folder whose Resources link to the real ones. With this folder won does
        // not count as an extra word; after dataPath is reset, the next level accepts it.
        string assets = Directory.CreateTempSubdirectory("assets").FullName;
        Directory.CreateSymbolicLink(Path.Combine(assets, "Resources"), Path.Combine(Application.dataPath, "Resources"));
        Application.dataPath = assets;
        GameController.currentLevelNumber = 1;
        Load("Game");
        WaitForLevel();
        Drag("won");
        Assert.Equal(0, UserManager.extraWords);

        Application.dataPath = null;
        Load("Game");
        WaitForLevel();
        Drag("won");
        Assert.Equal(1, UserManager.extraWords);
    }

    static BallsMiniGameController StartBallGame()
    {
        // With 30 words, claiming spends 25 and leaves the 5 the ball tests assert.
        UserManager.extraWords = 30;
        Game.ClaimExtraWordsReward();
        BallsMiniGameController balls = Game.ballsMiniGameController;
        Assert.True(balls.panelBallsGame.activeSelf);
        // Frame counts for the Intro, Randomizing and Waiting phases before the select buttons
        // appear.
        Step(51);
        Assert.Equal(BallsMiniGameController.GameStates.Randomizing, balls.gameState);
        Step(40);
        Assert.Equal(BallsMiniGameController.GameStates.Waiting, balls.gameState);
        Step(12);
        Assert.True(balls.buttonsSelect.activeSelf);
        return balls;
    }

    [Fact]
    public void TheRightPotOfTheBallGamePaysAHundredCoins()
    {
        PlayLevel(1);
        BallsMiniGameController balls = StartBallGame();

        // giftPosition is the pot holding the gift. The win pays 100, from 50 up to 150.
        balls.SelectPot(balls.giftPosition);
        Assert.Equal("You win!", balls.panelResultText.text);
        Assert.True(balls.buttonClaim.activeSelf);
        balls.ClaimReward();

        Assert.Equal(150, Coins);
        Assert.Equal(5, UserManager.extraWords);
        Assert.False(balls.panelBallsGame.activeSelf);
    }

    [Fact]
    public void AWrongPotOffersAVideoToTryAgainOrGivingUp()
    {
        PlayLevel(1);
        BallsMiniGameController balls = StartBallGame();

        // (giftPosition + 1) % 3 always picks one of the other two pots.
        balls.SelectPot((balls.giftPosition + 1) % 3);
        Assert.Equal("Unlucky!", balls.panelResultText.text);
        Assert.True(balls.buttonTryAgain.activeSelf && balls.buttonGiveUp.activeSelf);
        // The video retry restarts at Intro and hides the result. Giving up then closes the game
        // with no coins, the extra words already spent.
        balls.TryAgainWithVideo();
        Step();
        Assert.Equal(BallsMiniGameController.GameStates.Intro, balls.gameState);
        Assert.False(balls.panelResult.activeSelf);

        balls.GiveUp();
        Assert.Equal(5, UserManager.extraWords);
        Assert.False(balls.panelBallsGame.activeSelf);
        Assert.Equal(50, Coins);
    }
}
