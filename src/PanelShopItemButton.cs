/*
 * Fills one shop button from a PanelShopItem and the store product with the same id. The button
 * stays visible only if the store returned that product, and its price text comes from the store,
 * not from the item's price field. Clicking hands the item to ShopManager to buy.
 */
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class PanelShopItemButton : MonoBehaviour
{

    public Image itemIcon;
    public Text itemName;
    public Text itemPrice;
    public PanelShop.PanelShopItem itemIn;
    public Text specialOfferStars;
    public Text specialOfferCoins;

    public void Initialize(PanelShop.PanelShopItem item)
    {
        if (item == null)
        {
            return;
        }

        itemIn = item;
        IAPProduct shopItemData = ShopManager.instance.GetItem(item.shopId.ToString());

        if (shopItemData != null)
        {
            itemIcon.sprite = item.itemIcon;
            itemName.text = item.name;
            itemPrice.text = shopItemData.price;
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        // The daily-deal quantities come from AppConfig and are written even when the product is
        // missing and the button is hidden.
        if (itemIn.shopId == ShopManager.ShopItemsIds.wordfarm_dailydeal)
        {
            specialOfferCoins.text = AppConfig.DailyOfferDataProp.quantCoins.ToString();
            specialOfferStars.text = AppConfig.DailyOfferDataProp.quantStars.ToString();
        }
    }

    public void OnClick()
    {
        ShopManager.instance.RequestPurchaseItem(itemIn);
    }

}
