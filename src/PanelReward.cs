/*
 * Shows a reward amount and grants it as coins. ShowPanelAndReward stores the amount in a static
 * field, shows the panel and closes the shop. ClaimReward adds those coins, hides the panel and
 * plays a floating-coin effect for the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelReward : MonoBehaviour
{
    public static PanelReward instance;

    public static int rewardedAmount;

    public Text textAmmountCoins;

    private void Start()
    {
        instance = this;
        // Start registers the instance and hides the panel, so a ShowPanelAndReward call before
        // Start does nothing.
        ClosePanel();
    }

    public static void ShowPanelAndReward(int _rewardedAmount)
    {
        if (instance != null)
        {
            rewardedAmount = _rewardedAmount;
            instance.textAmmountCoins.text = "x" + rewardedAmount;
            instance.gameObject.SetActive(true);
            if (PanelShop.instance != null)
            {
                PanelShop.instance.CloseShop();
            }
        }
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    public void ClaimReward()
    {
        StorageManager.AddCurrency(StorageManager.Currencies.Coins, rewardedAmount);
        ClosePanel();
        if (SceneManager.GetActiveScene().name == "MainMenu" && MenuController.instance != null)
        {
            MenuController.instance.GenerateFloatingCoinsToCurrencyIcon(25, transform.position);
        }
        if (SceneManager.GetActiveScene().name == "Game" && GameController.instance != null)
        {
            GameController.instance.viewController.GenerateFloatingCoinsToCurrencyIcon(25, transform.position, 100);
        }
    }
}
