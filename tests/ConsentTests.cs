using UnityEngine;
using Xunit;

public class ConsentTests : GameTest
{
    [Fact]
    public void AFirstStartAsksOverTheMenuAndALaterStartReadsTheSavedChoice()
    {
        // On a first start the consent popup opens over the menu with nothing accepted, so both
        // toggles start grey.
        Boot();
        GDPRPopUp popUp = Find<GDPRPopUp>();
        Assert.True(popUp.panelHome.activeSelf);
        Assert.False(AppConfig.consentAnalytics);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), popUp.buttonAnalytics.color);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), popUp.buttonAds.color);

        popUp.ShowManageDataIntroPanel();
        Assert.False(popUp.panelHome.activeSelf);
        Assert.True(popUp.panelManageDataIntro.activeSelf);
        popUp.ShowManageDataPanel();
        Assert.True(popUp.panelManageData.activeSelf);
        popUp.ToggleAnalytics();
        popUp.ToggleAds();
        Assert.Equal(Color.green, popUp.buttonAds.color);
        // A toggle that is on is also mirrored, so its scale x reads -1.
        Assert.Equal(-1, popUp.buttonAds.transform.localScale.x);
        Assert.Equal(Color.green, popUp.buttonAnalytics.color);
        popUp.ShowProvidersPanel();
        Assert.False(popUp.panelManageData.activeSelf);
        Assert.True(popUp.panelProviders.activeSelf);
        popUp.ShowConfirmPanel();
        Assert.True(popUp.panelConfirm.activeSelf);
        popUp.gameObject.SetActive(false);

        // Clearing the flags in memory before booting again shows that the accepted choice comes
        // back from storage.
        AppConfig.consentAnalytics = false;
        AppConfig.consentAds = false;
        Boot();
        // Once a choice is saved, the popup stays hidden.
        Assert.False(Find<GDPRPopUp>().gameObject.activeSelf);
        Assert.True(AppConfig.consentAnalytics);
        Assert.True(AppConfig.consentAds);
    }
}
