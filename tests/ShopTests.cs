/*
 * Tests for the shop panel, opened from the menu after Boot. Each purchase fails as unpaid unless
 * IAP.approveNextPurchaseForTests is called right before it. The tests check the payouts from the
 * 50 starting coins, the no-ads flag and banner logging, restore, and the free coins video that
 * pays through PanelReward.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    static PanelShopItemButton[] OpenShop()
    {
        Boot();
        MenuController.instance.OpenShop();
        Step();
        return PanelShop.instance.itemsContainer.GetComponentsInChildren<PanelShopItemButton>();
    }

    // The product whose id ends so (the ids begin with the game's name).
    static PanelShopItemButton Button(PanelShopItemButton[] buttons, string product)
    {
        return buttons.First(b => b.itemIn.shopId.ToString().EndsWith("_" + product));
    }

    [Fact]
    public void TheShopListsTheProductsAndAnUnpaidPurchasePaysNothing()
    {
        PanelShopItemButton[] buttons = OpenShop();

        Assert.Equal(7, buttons.Length);
        Assert.All(buttons, b => Assert.Equal("$0.99", b.itemPrice.text));
        PanelShopItemButton pack2 = Button(buttons, "coins_pack2");
        Assert.Equal("coins_pack2", pack2.itemName.text);
        Assert.True(PanelShop.instance.gameObject.activeSelf);

        // Without approval the purchase is logged as not paid and the coins stay at the starting
        // 50.
        pack2.OnClick();
        Step(2);

        Assert.Contains("purchase error: Purchase not paid: " + pack2.itemIn.shopId, Log);
        Assert.Equal("50", MenuController.instance.textCurrencyCoins.text);
    }

    [Fact]
    public void ApprovedPurchasesPayAsTheProductSaysAndNoAdsHidesTheBanner()
    {
        PanelShopItemButton[] buttons = OpenShop();
        PanelShopItemButton dailyDeal = PanelShop.instance.buttonDailyDeal;
        Assert.Equal("2500", dailyDeal.specialOfferCoins.text);

        // Approval covers only the next purchase, so it is called again before every click.
        IAP.approveNextPurchaseForTests();
        Button(buttons, "coins_pack3").OnClick();
        Step(2);
        IAP.approveNextPurchaseForTests();
        dailyDeal.OnClick();
        Step(2);
        // 50 starting coins plus 1500 from coins_pack3 plus the 2500 the daily deal shows.
        Assert.Equal(50 + 1500 + 2500, StorageManager.GetCurrency(StorageManager.Currencies.Coins));
        Assert.Equal(25, StorageManager.GetCurrency(StorageManager.Currencies.Stars));

        IAP.approveNextPurchaseForTests();
        Button(buttons, "noads").OnClick();
        Step(2);
        Assert.True(UserManager.NoAdsEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("noAdsEnabled"));
        PanelShop.instance.CloseShop();
        // Only log lines after the last SetNoAdsEnabled count. Closing the shop after buying
        // no-ads must hide the banner and never show it.
        string sincePurchase = Log.Substring(Log.LastIndexOf("SetNoAdsEnabled"));
        Assert.Contains("Ads stand-in: banner hides", sincePurchase);
        Assert.DoesNotContain("banner shows", sincePurchase);
    }

    [Fact]
    public void RestoreFindsNothingAndTheFreeCoinsVideoPaysThroughPanelReward()
    {
        OpenShop();
        PanelShop.instance.RestoreIAP();
        Assert.Contains("IAP stand-in: nothing to restore", Log);
        Assert.False(UserManager.NoAdsEnabled);

        // The video pays 25 coins through PanelReward and closes the shop. Claiming raises the
        // coins from 50 to 75.
        PanelShop.instance.WatchVideoForFreeCoins();
        Step(2);
        PanelReward reward = PanelReward.instance;
        Assert.True(reward.gameObject.activeSelf);
        Assert.Equal("x25", reward.textAmmountCoins.text);
        Assert.False(PanelShop.instance.gameObject.activeSelf);

        reward.ClaimReward();
        Assert.False(reward.gameObject.activeSelf);
        Assert.Equal("75", MenuController.instance.textCurrencyCoins.text);
    }
}
