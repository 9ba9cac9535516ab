/*
 * Hosts the shop panel. Initialize stores the instance, moves the panel onto the canvas tagged
 * MainCanvas and hides it. OpenShop refits the panel to the canvas, builds one button per
 * configured item from a Resources prefab and hides the ad banner; CloseShop removes those buttons
 * and shows the banner again. The daily-deal item gets no new button but fills the fixed
 * buttonDailyDeal.
 */
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class PanelShop : MonoBehaviour
{

    public static PanelShop instance;

    public Transform itemsContainer;

    public Button watchVideoButton;

    [System.Serializable]
    public class PanelShopItem
    {
        public string name;
        public Sprite itemIcon;
        public string price;
        public ShopManager.ShopItemsIds shopId;
        public ShopManager.ShopItemTypes shopItemType;
    }

    public PanelShopItem[] shopItems;
    public PanelShopItemButton buttonDailyDeal;

    public void Initialize()
    {
        instance = this;
        Debug.Log("Panel Shop Initialized");
        RelocateOnCanvas();
        CloseShop();
    }

    public void RelocateOnCanvas()
    {
        GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");

        if (mainCanvas == null)
        {
            Debug.LogWarning("Cant find canvas to allocate ShopPanel");
            return;
        }

        transform.SetParent(mainCanvas.transform);
        // After reparenting, scale and position are reset and the panel is sized to the canvas
        // rect, so it covers the whole canvas whatever size it had before.
        transform.localScale = new Vector3(1, 1, 1);
        transform.localPosition = Vector3.zero;

        RectTransform canvasRect = mainCanvas.GetComponent<RectTransform>();
        RectTransform selfRect = gameObject.GetComponent<RectTransform>();
        selfRect.anchoredPosition = Vector2.zero;
        selfRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, canvasRect.rect.width);
        selfRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, canvasRect.rect.height);
    }

    public void OpenShop()
    {
        RelocateOnCanvas();
        GenerateShopUI();
        gameObject.SetActive(true);
        AdsManager.HideBanner();
    }

    public void CloseShop()
    {
        CustomUtils.RemoveAllChilds(itemsContainer);
        gameObject.SetActive(false);
        AdsManager.ShowBanner();
    }

    private void GenerateShopUI()
    {
        // Old buttons are cleared first, so opening the shop again does not duplicate items.
        CustomUtils.RemoveAllChilds(itemsContainer);
        // Buttons are built in array order, so the inspector order of shopItems is the display
        // order.
        foreach (PanelShopItem shopItemData in shopItems)
        {
            //if Special offer return here.
            if (shopItemData.shopId == ShopManager.ShopItemsIds.wordfarm_dailydeal)
            {
                buttonDailyDeal.Initialize(shopItemData);
                continue;
            }

            GameObject shopItemButtonGO = Instantiate(Resources.Load<GameObject>("UI/Shop/ShopItemButton"));
            shopItemButtonGO.transform.SetParent(itemsContainer);
            shopItemButtonGO.transform.localScale = new Vector3(1, 1, 1);
            shopItemButtonGO.transform.localPosition = Vector3.zero;

            PanelShopItemButton shopItemscript = shopItemButtonGO.GetComponent<PanelShopItemButton>();
            if (shopItemscript != null)
            {
                shopItemscript.Initialize(shopItemData);
            }
            else
            {
                // A prefab without PanelShopItemButton is destroyed rather than left as an empty
                // entry.
                Destroy(shopItemButtonGO);
            }
        }
    }

    //-------BUTTONS
    public void RestoreIAP()
    {
        ShopManager.instance.RestoreIAP();
    }

    public void WatchVideoForFreeCoins()
    {
        AdsManager.ShowRewardedVideo(AdsManager.RewardTypes.FreeCoinsForVideo);
    }

}
