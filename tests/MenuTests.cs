/*
 * Checks the main menu: the star counter, the login that fills the user name and avatar, and the
 * three toggles with the saved keys behind them. It also covers the garden tutorial on first open,
 * the dog panel, the outgoing links read from the log, the banner timing, and moving to the map
 * and into a level. The other two tests save keys before booting to check that the toggles and the
 * no-ads flag take effect at start.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    static MenuController Menu
    {
        get { return MenuController.instance; }
    }

    [Fact]
    public void TheMainMenuShowsThePlayerAndItsButtonsWork()
    {
        Boot();
        StorageManager.AddCurrency(StorageManager.Currencies.Stars, 3);
        Assert.Equal("3", Menu.textCurrencyStars.text);
        Menu.LoginWithFacebook();
        // Login finishes over later frames, so frames run until the local user's name appears.
        RunUntil(() => Menu.textUserName.text == "Local");
        Assert.Same(UserManager.userFacebookAvatar, Menu.userAvatar.sprite);
        Assert.True(Menu.buttonLogoutFromFb.activeSelf);

        Find<AudioManager>().ToogleMusicMute();
        Find<AudioManager>().ToogleSoundFxsMute();
        Menu.ToogleNotificationsEnabled();
        // Each toggle flips once from its default: music and sound become muted (1) and
        // notifications disabled (0).
        Assert.Equal(new[] { "ToggleOff", "ToggleOff", "ToggleOff" }, new[] { Menu.buttonMusic, Menu.buttonSound, Menu.buttonNotifications }.Select(b => b.sprite.name));
        Assert.Equal(new[] { 1, 1, 0 }, new[] { "MUSIC_MUTE", "SOUND_MUTE", "notificationsEnabled" }.Select(key => PlayerPrefs.GetInt(key, -1)));

        Menu.OpenPanelMetagame();
        PanelMessage panel = PopUpMessageManager.panelMessage;
        Assert.True(Menu.panelMetagame.activeSelf && !Menu.panelMainMenu.activeSelf);
        // The first garden open shows the tutorial image without text. After Continue, a second
        // open shows no message.
        Assert.True(panel.messageWithoutText.activeSelf);
        Assert.Same(Menu.imageTutorial, panel.image.sprite);
        panel.Continue();
        Menu.OpenPanelMetagame();
        Assert.False(panel.gameObject.activeSelf);
        Menu.OpenMainMenu();
        Menu.OpenDogMessagePanel();
        Assert.True(panel.dog.activeSelf && panel.bottomShare.activeSelf);
        // Liking from the dog panel thanks the player and hides the dog button.
        panel.LikeFacebook();
        Assert.StartsWith("Thank you.", panel.textWithImage.text);
        Assert.False(Menu.dogButton.activeSelf);

        Menu.OpenMoreGames();
        Menu.OpenContactUs();
        Menu.OpenPrivacyPolicy();
        Menu.RateTheApp();
        // URLs are taken from the OpenURL log lines in call order. The first comes from
        // LikeFacebook above, the next three from the three Open calls, and the fifth, from
        // RateTheApp, is checked by prefix only.
        string[] addresses = Regex.Matches(Log, "OpenURL: (\\S+)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "https://www.facebook.com/examplestudio/", "https://itunes.apple.com/us/developer/example-developer/id0000000000",
            "http://www.studio.example", "http://studio.example/privacy-policy" }, addresses.Take(4));
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", addresses[4]);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        // Counting is relative to the banners already logged: 300 frames must add exactly one.
        int banners = Regex.Matches(Log, "banner shows").Count;
        Step(300);
        Assert.Equal(banners + 1, Regex.Matches(Log, "banner shows").Count);

        // A round trip to the map and back, then straight into level 2, whose letters are star.
        Menu.LoadMapLevelSelector();
        Step();
        Assert.Equal("LevelSelector", Scene);
        MapControl.instance.LoadMainHomeMenu();
        Step(2);
        Menu.LoadGameOnLevel(2);
        Step();
        WaitForLevel();
        Assert.Equal("star", GameController.instance.currentLevel.letters);
    }

    // AudioManager reads the saved mute flags in its own Start, which may run after the menu's.
    [Fact]
    public void SavedTogglesAreShownOnTheNextStart()
    {
        // Only music and notifications are saved, so sound keeps its default and must show
        // ToggleOn. The music source is muted as well as the button showing it.
        PlayerPrefs.SetInt("MUSIC_MUTE", 1);
        PlayerPrefs.SetInt("notificationsEnabled", 0);
        Boot();

        Assert.Equal("ToggleOff", Menu.buttonMusic.sprite.name);
        Assert.Equal("ToggleOn", Menu.buttonSound.sprite.name);
        Assert.Equal("ToggleOff", Menu.buttonNotifications.sprite.name);
        Assert.True(Find<AudioManager>().musicSource[0].mute);
    }

    [Fact]
    public void WithoutAdsTheMenuHidesTheNoAdsButtonAndShowsNoBanner()
    {
        // With noAdsEnabled, the button is hidden and 300 frames log no banner line.
        PlayerPrefs.SetInt("noAdsEnabled", 1);
        Boot();

        Assert.False(Menu.buttonNoAds.activeSelf);
        Step(300);
        Assert.DoesNotContain("banner", Log);
    }
}
