using System;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    [Fact]
    public void BannersReloadAndTheInterstitialShowsFromLevelFifteen()
    {
        PlayLevel(14);
        // Counts are taken relative to this point, since starting the level may already have shown
        // the banner.
        int shown = LogCount("Ads stand-in: banner shows");
        Step(300);
        // Within 300 frames the banner is hidden and shown once more.
        Assert.Equal(shown + 1, LogCount("Ads stand-in: banner shows"));
        Assert.Equal(shown + 1, LogCount("Ads stand-in: banner hides"));

        FinishLevel("horse", "shore", "hose", "rose");
        WaitForLevel();
        Assert.Equal(15, GameController.currentLevelNumber);
        // No interstitial yet on reaching level 15; the shorter pattern also catches any other log
        // that mentions one.
        Assert.Equal(0, LogCount("interstitial shows"));
        FinishLevel("wheat", "heat", "what", "hat");

        // Finishing level 15 shows the first interstitial and counts it once.
        Assert.Equal(1, LogCount("Ads stand-in: interstitial shows"));
        Assert.Equal(1, PlayerPrefs.GetInt("instertitialCounter"));
    }

    [Fact]
    public void NoAdsBoughtEarlierStopsBannersAndInterstitials()
    {
        // Set before PlayLevel, so the run starts with no-ads already bought.
        PlayerPrefs.SetInt("noAdsEnabled", 1);
        PlayLevel(15);
        Step(300);
        FinishLevel("wheat", "heat", "what", "hat");
        // Called directly too, so the manager itself must refuse, not only the level flow.
        AdsManager.ShowBanner();
        AdsManager.ShowInterstitial();

        Assert.Equal(0, LogCount("banner shows"));
        Assert.Equal(0, LogCount("interstitial shows"));
        Assert.Equal(0, PlayerPrefs.GetInt("instertitialCounter"));
    }

    [Fact]
    public void EachRewardedVideoPaysWhatItWasShownFor()
    {
        Boot();
        MetaGameController garden = MetaGameController.instance;
        MetaGameFlowerPot pot = garden.flowerPots[0];
        Find<Cheats>().GiveMoreStars();
        garden.OpenPanelSeedInfo(garden.flowersInfo[2], pot);
        garden.panelSeedInfo.GetComponent<PanelSeedInfo>().BuySeed();
        DateTime due = pot.flowerSetup.timeForUpgrade;
        garden.OpenPanelPot(pot);
        garden.WatchVideoToReduce30Min();
        // The rewarded callback comes on a later frame through Engine.NextFrame, so one step is
        // not enough.
        Step(2);
        Assert.Equal(due.AddMinutes(-30), (DateTime)pot.flowerSetup.timeForUpgrade);

        GameController.currentLevelNumber = 2;
        Load("Game");
        RunUntil(() => GameController.mapLoaded);
        GameController.instance.WatchVideoForFreeCoins();
        Step(2);
        Assert.Equal("x25", PanelReward.instance.textAmmountCoins.text);
        PanelReward.instance.ClaimReward();
        // 75 is the starting 50 coins plus the 25 just claimed.
        Assert.Equal("75", GameController.instance.viewController.panelCurrencyCoinsValue.text);

        BallsMiniGameController balls = GameController.instance.ballsMiniGameController;
        GameController.instance.ClaimExtraWordsReward();
        Step(101);
        // With three pots, (giftPosition + 1) % 3 is never the gift: 2 gives 0, 0 gives 1.
        balls.SelectPot((balls.giftPosition + 1) % 3);
        Assert.True(balls.buttonTryAgain.activeSelf);
        balls.TryAgainWithVideo();
        Step(2);
        Assert.Equal(BallsMiniGameController.GameStates.Intro, balls.gameState);
        Assert.False(balls.panelResult.activeSelf);
    }
}
