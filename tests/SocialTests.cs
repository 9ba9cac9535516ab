using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    static void LogInFromTheMenu()
    {
        Boot();
        MenuController.instance.LoginWithFacebook();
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
}
