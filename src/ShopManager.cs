/*
 * Wraps the in-app purchase plugin. Initialize starts it and requests product data for every
 * ShopItemsIds name, keeping the returned products for GetItem lookups by id. RequestPurchaseItem
 * chooses the consumable or non-consumable purchase call from the item's type, and on success
 * ProccessPurchase grants coins, stars or the no-ads flag. Initialize does nothing until instance
 * is set, and GetItem returns null until the product list arrives, which hides shop buttons.
 * No-ads is also re-applied from owned Android purchases after loading and through RestoreIAP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Prime31;


public class ShopManager : MonoBehaviour
{

    public enum ShopItemTypes
    {
        Consumable, NonConsumable
    }

    /// <summary>
    /// Member names double as store product ids through ToString, so renaming one changes the id
    /// sent to the store.
    /// </summary>
    public enum ShopItemsIds
    {
        wordfarm_coins_pack1,
        wordfarm_coins_pack2,
        wordfarm_coins_pack3,
        wordfarm_coins_pack4,
        wordfarm_coins_pack5,
        wordfarm_coins_pack6,
        wordfarm_noads,
        wordfarm_dailydeal
    }

    public static ShopManager instance = null;
    public static PanelShop panelShop;

    public List<IAPProduct> shopItems;
    /// <summary>
    /// Set true only when the store returns at least one product; a later empty response does not
    /// reset it.
    /// </summary>
    public static bool shopItemsInitialized = false;

    public static void OpenShop()
    {
        // The panel prefab is loaded only while panelShop is null and is kept in the static field,
        // so later calls just reopen the same panel.
        if (panelShop == null)
        {
            GameObject panelShopGO = Instantiate(Resources.Load<GameObject>("Prefabs/UI/PanelShop"));
            panelShop = panelShopGO.GetComponent<PanelShop>();
            if (panelShop != null)
            {
                panelShop.Initialize();
                panelShop.OpenShop();
            }
        }
        else
        {
            panelShop.OpenShop();
        }
    }

    public static void Initialize()
    {
        if (instance != null)
        {
            string publickey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

            IAP.init(publickey);

            instance.InitializeItems();
        }
    }
    //---------------------------------NEW METHODS---------------------------------

    public void InitializeItems()
    {
        Debug.Log("Initializing shop items");
        // Ids are built by casting 0 to Count-1 to the enum, which relies on the members keeping
        // their default consecutive values starting at 0.
        string[] arrayResult = new string[Enum.GetValues(typeof(ShopItemsIds)).Length];
        for (int i = 0; i < arrayResult.Length; i++)
        {
            arrayResult[i] = ((ShopItemsIds)i).ToString();
        }

        // The same id array is passed as both platform id lists.
        Prime31.IAP.requestProductData(arrayResult, arrayResult, (List<IAPProduct> productList) =>
        {
            Debug.Log("Product list received");
            if (productList.Count > 0)
            {
                shopItemsInitialized = true;
            }
            Utils.logObject(productList);
            //The productLis is a list of IAPProduct Element
            shopItems = productList;
            DecodeProductList();

            //Restore the purchases in the case they are not consumables
            Debug.Log("before force restore for android");
            Debug.Log("IAP.androidPurchasedItems.lenght :" + IAP.androidPurchasedItems.Count);
            // Only the no-ads product is re-applied here; owned coin packs grant nothing again.
            foreach (GooglePurchase purchase in IAP.androidPurchasedItems)
            {
                if (purchase.productId == ShopItemsIds.wordfarm_noads.ToString())
                {
                    Debug.Log("Restore NoAds");
                    UserManager.SetNoAdsEnabled();
                }
            }

        });
    }

    private void DecodeProductList()
    {
        if (shopItems == null)
        {
            return;
        }
        foreach (IAPProduct iapProduct in shopItems)
        {
            Debug.Log("Item added: " + iapProduct.title + " >> " + iapProduct.price);
        }
    }

    public IAPProduct GetItem(string productId)
    {
        if (shopItems == null)
        {
            return null;
        }

        // Linear search returning the first product whose id matches exactly, or null when none
        // match.
        IAPProduct itemResult = null;
        foreach (IAPProduct iapProduct in shopItems)
        {
            if (iapProduct.productId == productId)
            {
                itemResult = iapProduct;
                break;
            }
        }

        return itemResult;
    }

    public void RequestPurchaseItem(PanelShop.PanelShopItem shopItem)
    {
        string productId = shopItem.shopId.ToString();

        if (shopItem.shopItemType == ShopItemTypes.Consumable)
        {
            // productId and shopItem are captured by the callback, so the reward goes to the item
            // that was clicked even though the result arrives later.
            IAP.purchaseConsumableProduct(productId, (bool didSucceed, string error) =>
            {
                Debug.Log("purchasing product " + productId + " result: " + didSucceed);
                if (!didSucceed)
                {
                    Debug.Log("purchase error: " + error);
                }
                else
                {
                    ProccessPurchase(shopItem.shopId);
                }
            });
        }
        else if (shopItem.shopItemType == ShopItemTypes.NonConsumable)
        {
            IAP.purchaseNonconsumableProduct(productId, (bool didSucceed, string error) =>
                {
                    Debug.Log("purchasing product " + productId + " result: " + didSucceed);
                    if (!didSucceed)
                    {
                        Debug.Log("purchase error: " + error);
                    }
                    else
                    {
                        ProccessPurchase(shopItem.shopId);
                    }
                });
        }
    }


    private void ProccessPurchase(ShopItemsIds itemId)
    {
        Debug.Log("Purchase succeded!: " + itemId.ToString());
        // Coin amounts are fixed here, independent of the price text shown: pack1 gives 250 and
        // pack6 gives 7500. The daily deal grants both currencies from AppConfig, and every
        // successful id is reported to analytics.
        if (itemId == ShopItemsIds.wordfarm_coins_pack1)
        {
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, 250);
        }
        else if (itemId == ShopItemsIds.wordfarm_coins_pack2)
        {
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, 750);
        }
        else if (itemId == ShopItemsIds.wordfarm_coins_pack3)
        {
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, 1500);
        }
        else if (itemId == ShopItemsIds.wordfarm_coins_pack4)
        {
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, 3000);
        }
        else if (itemId == ShopItemsIds.wordfarm_coins_pack5)
        {
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, 5000);
        }
        else if (itemId == ShopItemsIds.wordfarm_coins_pack6)
        {
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, 7500);
        }
        else if (itemId == ShopItemsIds.wordfarm_noads)
        {
            UserManager.SetNoAdsEnabled();
        }
        else if (itemId == ShopItemsIds.wordfarm_dailydeal)
        {
            StorageManager.AddCurrency(StorageManager.Currencies.Coins, AppConfig.DailyOfferDataProp.quantCoins);
            StorageManager.AddCurrency(StorageManager.Currencies.Stars, AppConfig.DailyOfferDataProp.quantStars);
        }
        AnalyticsManager.ReportEvent("ProductPurchased", "productType", itemId.ToString());

    }

    public void RestoreIAP()
    {
        Debug.Log("Beggining of RestoreIAP");
        IAP.restoreCompletedTransactions((string productId) =>
        {
            Debug.Log("restored purchased product: " + productId);
            // The literal equals ShopItemsIds.wordfarm_noads.ToString().
            if (productId == "wordfarm_noads")
            {
                UserManager.SetNoAdsEnabled();
            }
        });
        // The callback is not awaited, so this line does not mean restoring has finished.
        Debug.Log("Ending of RestoreIAP");
    }

}
