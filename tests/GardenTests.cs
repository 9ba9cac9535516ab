/*
 * Drives the garden screen through its flower pots. Each test boots with a star balance and plants
 * a seed: it presses an empty pot, picks an entry from the seed list and buys it. To make a pot
 * advance, a test moves the pot's upgrade time into the past and steps frames. The tests then
 * check star and coin balances, the pot's action state, growth level, sprite and timer text, the
 * per-pot save file, and what a second boot reads back. Plant and TimePasses read
 * MetaGameController.instance, so they need Boot to have run first.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Flower 1 is Daisy (1 star, 1 minute, 50 coins once), 2 is Tulip (2 stars, 30 coins three times, 5
// minutes apart), 3 is Sunflower (unlocked by a Facebook like).
public class GardenTests : GameTest
{
    /// <summary>
    /// The instance is read on each use rather than kept, so after the second Boot in
    /// PotsAreReadBackOnTheNextStart it returns whatever instance the new boot set.
    /// </summary>
    static MetaGameController Garden
    {
        get { return MetaGameController.instance; }
    }

    /// <summary>
    /// The star balance decides what the test can buy. For example, 5 stars minus the Daisy's price
    /// of 1 gives the 4 asserted after planting.
    /// </summary>
    static void StartWithStars(int stars)
    {
        Boot();
        StorageManager.AddCurrency(StorageManager.Currencies.Stars, stars);
    }

    // The pot's button, the seed in the list the empty pot opens, and the seed panel's buy button.
    static MetaGameFlowerPot Plant(int potIndex, int flowerIndex)
    {
        MetaGameFlowerPot pot = Garden.flowerPots[potIndex];
        pot.FlowerAction();
        Step();
        // flowerIndex is a position among the SeedEntry children in list order. Following the
        // class comment, 0 is the Daisy and 1 is the Tulip.
        Garden.seedEntryParent.GetComponentsInChildren<SeedEntry>()[flowerIndex].OpenPanelSeedInfo();
        Garden.panelSeedInfo.GetComponent<PanelSeedInfo>().BuySeed();
        return pot;
    }

    // The pot's time comes, and its one-second timer notices.
    static void TimePasses(MetaGameFlowerPot pot)
    {
        // The due time is moved instead of the clock, so DateTime.Now stays real and no test waits
        // whole minutes for growth.
        pot.flowerSetup.timeForUpgrade = DateTime.Now.AddSeconds(-1);
        Step(11);
    }

    [Fact]
    public void ASeedGrowsWithWaterAndIsHarvestedForCoins()
    {
        StartWithStars(5);
        MenuController.instance.OpenPanelMetagame();
        // Opening the garden first shows a message (the tutorial image, as MenuTests asserts),
        // which is continued before the pots are used.
        PopUpMessageManager.panelMessage.Continue();
        MetaGameFlowerPot pot = Garden.flowerPots[0];
        pot.FlowerAction();
        Step();
        SeedEntry[] seeds = Garden.seedEntryParent.GetComponentsInChildren<SeedEntry>();
        Assert.Equal("Daisy", seeds[0].textName.text);
        // The Daisy needs nothing to unlock. The third entry, the Sunflower, shows the like
        // requirement instead.
        Assert.Equal(string.Empty, seeds[0].textHowToUnlock.text);
        Assert.Equal("Like our page to unlock this flower.", seeds[2].textHowToUnlock.text);
        seeds[0].OpenPanelSeedInfo();
        PanelSeedInfo info = Garden.panelSeedInfo.GetComponent<PanelSeedInfo>();
        // The seed panel shows the Daisy's price, reward and growth time, in that order.
        Assert.Equal(new[] { "x1", "50", "1 min." }, new[] { info.textFlowerPrice.text, info.textReward.text, info.textTime.text });

        info.BuySeed();
        Step(11);
        Assert.Equal(4, StorageManager.GetCurrency(StorageManager.Currencies.Stars));
        Assert.False(Garden.panelSeedInfo.activeSelf);
        Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Growing, pot.flowerSetup.currentAction);
        // The pattern accepts 50s to 59s. The one-minute timer counts down in seconds, and eleven
        // frames have already passed.
        Assert.Matches("^5\\ds$", pot.flowerTimerText.text);
        Assert.Equal("growth_1", pot.flowerSprite.sprite.name);
        // For levels 2 to 4, each passed due time brings up the level-up button. Pressing the pot
        // then raises growthLevel by one while the flower keeps growing.
        for (int level = 2; level <= 4; level++)
        {
            TimePasses(pot);
            Assert.True(pot.buttonLvl.activeSelf);
            pot.FlowerAction();
            Assert.Equal(level, pot.flowerSetup.growthLevel);
            Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Growing, pot.flowerSetup.currentAction);
        }
        // Once level 4's time passes, the pot turns to Reward with the fifth growth sprite.
        TimePasses(pot);
        Assert.True(pot.buttonReward.activeSelf);
        Assert.Equal("growth_5", pot.flowerSprite.sprite.name);
        pot.FlowerAction();

        // The 100 coins are the Daisy's 50 on top of the 50 the game starts with. The harvested
        // pot goes back to Idle with flowerId 0.
        Assert.Equal(100, StorageManager.GetCurrency(StorageManager.Currencies.Coins));
        Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Idle, pot.flowerSetup.currentAction);
        Assert.Equal(0, pot.flowerSetup.flowerId);
        // Pot 0's state is written to flower_1.json, so the save files are numbered from 1.
        Assert.Contains("\"flowerId\":0", File.ReadAllText(Path.Combine(Application.persistentDataPath, "flower_1.json")));
    }

    [Fact]
    public void AFlowerOfManyHarvestsRegrowsUntilItsLast()
    {
        StartWithStars(4);
        // Plant(1, 1) puts a Tulip in pot 1. Pressing the growing pot opens its detail panel, and
        // SkipToRewardPhase jumps straight to the first harvest.
        MetaGameFlowerPot pot = Plant(1, 1);
        pot.FlowerAction();
        Garden.SkipToRewardPhase();

        // Each of three harvests pays 30 on top of the starting 50: 80, 110, 140. After the first
        // two, flowerId stays 2 and TimePasses brings the pot back to Reward. After the third, the
        // flower is gone and the final TimePasses leaves the pot Idle.
        for (int harvest = 1; harvest <= 3; harvest++)
        {
            Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Reward, pot.flowerSetup.currentAction);
            pot.FlowerAction();
            Assert.Equal(50 + 30 * harvest, StorageManager.GetCurrency(StorageManager.Currencies.Coins));
            Assert.Equal(harvest < 3 ? 2 : 0, pot.flowerSetup.flowerId);
            TimePasses(pot);
        }
        Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Idle, pot.flowerSetup.currentAction);
        // An idle pot's timer text reads Empty.
        Assert.Equal("Empty", pot.flowerTimerText.text);
    }

    [Fact]
    public void FertiliserSkipsToTheHarvestForStarsAndTooFewStarsSaySo()
    {
        // One star pays for the Daisy and leaves none for fertiliser.
        StartWithStars(1);
        MetaGameFlowerPot pot = Plant(0, 0);
        pot.FlowerAction();
        Assert.True(Garden.subPanelFlowerDetail.activeSelf);
        Assert.Equal("Daisy", Garden.namePot.text);
        // The fertiliser price is written with a capital X, unlike the seed panel's x1.
        Assert.Equal("X1", Garden.priceFertilizer.text);
        Garden.SkipToRewardPhase();
        PanelMessage panel = PopUpMessageManager.panelMessage;
        // With no stars, the skip shows a message and the pot keeps Growing.
        Assert.StartsWith("You don't have enough stars.", panel.textWithImage.text);
        Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Growing, pot.flowerSetup.currentAction);
        panel.Continue();

        // With one star, the skip spends it, sets growth level 5 and Reward, and closes both the
        // pot panel and the message.
        StorageManager.AddCurrency(StorageManager.Currencies.Stars, 1);
        Garden.SkipToRewardPhase();
        Assert.Equal(0, StorageManager.GetCurrency(StorageManager.Currencies.Stars));
        Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Reward, pot.flowerSetup.currentAction);
        Assert.Equal(5, pot.flowerSetup.growthLevel);
        Assert.False(Garden.panelPot.activeSelf);
        Assert.False(panel.gameObject.activeSelf);
        // Buying again with zero stars leaves the second pot Idle and opens the message panel
        // again.
        MetaGameFlowerPot second = Plant(1, 0);
        Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Idle, second.flowerSetup.currentAction);
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void PotsAreReadBackOnTheNextStart()
    {
        StartWithStars(2);
        // The raw due value is kept so it can be compared after the reboot.
        long due = Plant(4, 1).flowerSetup.timeForUpgrade.value;

        // Boot runs again without clearing storage. Pot 4 must come back from its file with the
        // same id, level, state, due time and sprite, while untouched pot 3 stays empty.
        Boot();
        MetaGameFlowerPot pot = Garden.flowerPots[4];
        Assert.Equal(2, pot.flowerSetup.flowerId);
        Assert.Equal(1, pot.flowerSetup.growthLevel);
        Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Growing, pot.flowerSetup.currentAction);
        Assert.Equal(due, pot.flowerSetup.timeForUpgrade.value);
        Assert.Equal("growth_1", pot.flowerSprite.sprite.name);
        Assert.Equal(0, Garden.flowerPots[3].flowerSetup.flowerId);
    }

    // The growth time is saved as a UTC file time and compared with the local clock.
    [Fact]
    public void TheGrowthTimerHoldsOutsideUtc()
    {
        // Tokyo is nine hours ahead of UTC, so mixing local and UTC times would move the due time
        // by hours and fail the 5Xs check. The cache is cleared so that TimeZoneInfo picks up the
        // new TZ.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        try
        {
            StartWithStars(1);
            MetaGameFlowerPot pot = Plant(0, 0);
            Step(11);

            Assert.Equal(MetaGameFlowerPot.FlowerPotActions.Growing, pot.flowerSetup.currentAction);
            Assert.Matches("^5\\ds$", pot.flowerTimerText.text);
        }
        finally
        {
            // Restored in finally, so later tests run in the default zone even when an assertion
            // throws.
            Environment.SetEnvironmentVariable("TZ", null);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
