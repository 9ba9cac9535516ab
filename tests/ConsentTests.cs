using UnityEngine;
using Xunit;

public class ConsentTests : GameTest
{
    [Fact]
    public void ThePanelsSwitchAndTheTogglesAreSavedAndReadBack()
    {
        Load("AppLoad");
        GDPRPopUp popUp = Find<GDPRPopUp>();
        Assert.True(popUp.panelHome.activeSelf);
        Assert.False(GDPRPopUp.CheckUserConsent());
        Assert.True(AppConfig.consentAnalytics);

        popUp.ShowManageDataIntroPanel();
        Assert.False(popUp.panelHome.activeSelf);
        Assert.True(popUp.panelManageDataIntro.activeSelf);
        popUp.ShowManageDataPanel();
        Assert.True(popUp.panelManageData.activeSelf);
        popUp.ToggleAnalytics();
        popUp.ToggleAds();
        Assert.Equal(Color.green, popUp.buttonAds.color);
        Assert.Equal(-1, popUp.buttonAds.transform.localScale.x);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), popUp.buttonAnalytics.color);
        popUp.ShowProvidersPanel();
        Assert.False(popUp.panelManageData.activeSelf);
        Assert.True(popUp.panelProviders.activeSelf);
        popUp.ShowConfirmPanel();
        Assert.True(popUp.panelConfirm.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("consentAnalytics"));
        Assert.Equal(1, PlayerPrefs.GetInt("consentAds"));

        AppConfig.consentAnalytics = true;
        AppConfig.consentAds = false;
        Assert.True(GDPRPopUp.CheckUserConsent());
        Assert.False(AppConfig.consentAnalytics);
        Assert.True(AppConfig.consentAds);
    }
}
