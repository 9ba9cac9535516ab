/*
 * Tests for Facebook login, logout, invites and sharing, from the menu and from inside a level.
 * Each login waits until UserManager.userFacebookAvatar is set and then steps so the UI can
 * refresh. The tests check the menu's user fields, that the invite reward is paid only once, and
 * the share text written to the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    static void LogInFromTheMenu()
    {
        Boot();
        MenuController.instance.LoginWithFacebook();
        // The avatar being set is the condition the tests wait on before reading the menu's user
        // fields.
        RunUntil(() => UserManager.userFacebookAvatar != null);
        Step();
    }

    [Fact]
    public void LoginShowsTheUserAndInvitingFromTheMenuPaysOnce()
    {
        bool logged = false;
        SocialManager.OnLogged += () => logged = true;
        LogInFromTheMenu();

        MenuController menu = MenuController.instance;
        Assert.True(logged);
        Assert.Equal("Local", menu.textUserName.text);
        Assert.Equal(128, menu.userAvatar.sprite.texture.width);
        Assert.True(menu.buttonLogoutFromFb.activeSelf);

        menu.SocialInviteFriends();
        Step(2);
        // A second invite adds nothing: the coins read 300 after both invites and the stored flag
        // stays 1.
        menu.SocialInviteFriends();
        Step(2);
        Assert.Equal("300", menu.textCurrencyCoins.text);
        Assert.Equal(1, PlayerPrefs.GetInt("InvitedFriendsKey"));
    }

    [Fact]
    public void LogoutShowsTheLoginButtonAgain()
    {
        LogInFromTheMenu();

        MenuController.instance.LogoutFromFacebook();

        Assert.True(MenuController.instance.buttonLoginOnFb.activeSelf);
        Assert.False(MenuController.instance.buttonLogoutFromFb.activeSelf);
    }

    [Fact]
    public void InALevelShareAndInviteLogInFirstAndAskingForHelpSharesTheScreenshot()
    {
        PlayLevel(2);
        GameController game = GameController.instance;
        // In a level, sharing while logged out starts a login and shares nothing. Only the second
        // call, after login, writes the share link.
        game.SocialShareGame();
        RunUntil(() => UserManager.userFacebookAvatar != null);
        Assert.DoesNotContain("FB stand-in: share link", Log);

        game.SocialShareGame();
        game.viewController.OpenPanelSocial();
        Assert.True(game.viewController.iconExtraCoinsForInviting.activeSelf);
        game.SocialInviteFriends();
        Step(2);
        // Single requires exactly one share link line in the log, and that line must end with the
        // configured phrase.
        Assert.EndsWith(AppConfig.socialSharePhrase, Log.Split('\n').Single(line => line.StartsWith("FB stand-in: share link ")));
        Assert.False(game.viewController.iconExtraCoinsForInviting.activeSelf);
        Assert.Equal("300", game.viewController.panelCurrencyCoinsValue.text);

        // Asking for help switches back to the in-game panel at once; the screenshot share is
        // logged two frames later.
        game.SocialAskForHelp();
        Assert.True(game.viewController.panelInGame.activeSelf);
        Assert.False(game.viewController.panelSocial.activeSelf);
        Step(2);
        Assert.Contains("Share stand-in (Native): Please help me with this level in ", Log);
    }

    [Fact]
    public void AReturningFacebookUserIsLoggedInAtStart()
    {
        // A stored Facebook id makes Boot log in without any tap.
        PlayerPrefs.SetString("FacebookUserId", "1000000000");
        Boot();
        RunUntil(() => UserManager.userFacebookAvatar != null);
        Step();

        Assert.Equal("Local", MenuController.instance.textUserName.text);
        Assert.True(MenuController.instance.buttonLogoutFromFb.activeSelf);
    }
}
