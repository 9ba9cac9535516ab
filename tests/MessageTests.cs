/*
 * Covers the message pop-up: what each message type shows, and how a second message waits in a
 * queue until the first is continued. It also checks the hint, social, next-level, share, like and
 * rate buttons inside a level and in the menu. Shown reduces the panel to one string, so a single
 * assertion compares the whole layout.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class MessageTests : GameTest
{
    static PanelMessage Panel
    {
        get { return PopUpMessageManager.panelMessage; }
    }

    // The bottom bar, pig or dog on show, and how many random animals.
    static string Shown()
    {
        GameObject[] parts = { Panel.bottomNormal, Panel.bottomMistakeHintWithVideo, Panel.bottomMistakeHintWithoutVideo, Panel.bottomMistakeSocial, Panel.bottomRateUs, Panel.bottomShare, Panel.pig, Panel.dog };
        // The names of the active parts join in array order, followed by the count of active
        // animals, e.g. "bottomRateUs pig 0".
        return string.Join(" ", parts.Where(part => part.activeSelf).Select(part => part.name)) + " " + Panel.animalSpines.Count(animal => animal.activeSelf);
    }

    [Fact]
    public void EachTypeShowsItsBarAndAnimalAndASecondMessageWaitsForContinue()
    {
        Boot();
        // Indexed by each type's integer value. The last entry has no bar or pet, so its string is
        // a space followed by the count.
        string[] expected =
        {
            "bottomNormal 0", "bottomMistakeHintWithVideo 1", "bottomMistakeHintWithoutVideo 1", "bottomMistakeSocial 1", "bottomRateUs pig 0",
            "bottomShare dog 0", "bottomNormal dog 0", "bottomNormal 1", "bottomNormal 1", " 1"
        };
        foreach (PanelMessage.MessageType type in Enum.GetValues<PanelMessage.MessageType>())
        {
            PopUpMessageManager.OpenMessagePanel(false, type.ToString(), null, null, type);
            Assert.Equal(type.ToString(), Panel.textWithoutImage.text);
            Assert.Equal(expected[(int)type], Shown());
            // Continue closes the panel when nothing is waiting.
            Panel.Continue();
            Assert.False(Panel.gameObject.activeSelf);
        }

        // Opening a message while one is shown queues it. Continue then shows it with its own
        // type's layout.
        PopUpMessageManager.OpenMessagePanel(false, "first");
        PopUpMessageManager.OpenMessagePanel(false, "second", null, null, PanelMessage.MessageType.RateUs);
        Assert.Equal("first", Panel.textWithoutImage.text);
        Panel.Continue();
        Assert.Equal("second", Panel.textWithoutImage.text);
        Assert.Equal("bottomRateUs pig 0", Shown());
        Panel.Continue();
        Assert.False(Panel.gameObject.activeSelf);
    }

    [Fact]
    public void InALevelTheHintNeedsTwentyFiveCoinsAndTheOtherButtonsLeave()
    {
        PlayLevel(2);
        // The coins are written under the key the balance is read from. The hint costs 25, leaving
        // 5, and shows one cell.
        PlayerPrefs.SetInt("Currency_Coins", 30);
        PopUpMessageManager.OpenMessagePanel(false, "stuck", null, null, PanelMessage.MessageType.MistakeHintWithoutVideo);
        Panel.UseHint();
        Assert.False(Panel.gameObject.activeSelf);
        Assert.Equal(5, StorageManager.GetCurrency(StorageManager.Currencies.Coins));
        Assert.Equal(1, GameController.instance.currentLevel.levelWords.Sum(word => word.cells.Count(cell => cell.isVisible)));

        // The video variant leaves the panel open. The event is logged twice for level 2, once for
        // each UseHint call.
        PopUpMessageManager.OpenMessagePanel(false, "stuck", null, null, PanelMessage.MessageType.MistakeHintWithVideo);
        Panel.UseHint();
        Assert.True(Panel.gameObject.activeSelf);
        Assert.Equal(2, LogCount("Reporting event: UseHintFromPanelUserHelp > levelId > 2"));

        Panel.Continue();
        PopUpMessageManager.OpenMessagePanel(false, "ask a friend", null, null, PanelMessage.MessageType.MistakeSocial);
        // The social button closes the message and opens the level's social panel with the
        // invite-coins icon.
        Panel.OpenPanelSocial();
        Assert.False(Panel.gameObject.activeSelf);
        Assert.True(GameController.instance.viewController.panelSocial.activeSelf);
        Assert.True(GameController.instance.viewController.iconExtraCoinsForInviting.activeSelf);

        // With level 4 unlocked, the next level from level 2 is 5, the one after the last
        // unlocked, rather than 3.
        UserManager.SetLastLevelUnlocked(4);
        Panel.GoToNextLevel();
        Step();
        Assert.Equal(5, GameController.currentLevelNumber);
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void InTheMenuTheDogComesWithAShareOrALikeAndRateUsOpensTheStore()
    {
        Boot();
        MenuController.instance.LoginWithFacebook();
        // Both the game's and the SDK's login flags are waited for before sharing.
        RunUntil(() => SocialManager.isLoggedIn && FB.IsLoggedIn);
        MenuController.instance.OpenDogMessagePanel();
        Assert.Equal("bottomShare dog 0", Shown());

        // Sharing completes over frames. It thanks the player, hides the dog button and leaves 300
        // coins.
        Panel.Share();
        Step(3);
        Assert.Equal("bottomNormal dog 0", Shown());
        Assert.StartsWith("Thank you.", Panel.textWithImage.text);
        Assert.False(MenuController.instance.dogButton.activeSelf);
        Assert.Equal(300, StorageManager.GetCurrency(StorageManager.Currencies.Coins));

        Panel.Continue();
        MenuController.instance.OpenDogMessagePanel();
        Panel.LikeFacebook();
        Assert.Contains("Application.OpenURL: https://www.facebook.com/", Log);
        Assert.Equal("bottomNormal dog 0", Shown());

        Panel.Continue();
        PopUpMessageManager.OpenMessagePanel(false, "rate", null, null, PanelMessage.MessageType.RateUs);
        Panel.RateUs();
        Assert.False(Panel.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        // The store URL with the bundle id must be the last line logged before the OpenRateUs
        // event.
        Assert.EndsWith("Application.OpenURL: https://play.google.com/store/apps/details?id=" + AppConfig.appBundleId, Log.Substring(0, Log.LastIndexOf("Reporting event: OpenRateUs")).Trim());
    }
}
