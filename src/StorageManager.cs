/*
 * Keeps coin and star balances as PlayerPrefs integers under "Currency_" plus the enum name, such
 * as Currency_Coins. Both adding and consuming save the new balance and then raise
 * OnChangeResources; consuming refuses and returns false when the balance is below the amount.
 */
using UnityEngine;

public class StorageManager
{
    public enum Currencies
    {
        Coins,
        Stars
    }

    public delegate void CurrencyChangeAction();

    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public static event CurrencyChangeAction OnChangeResources = () => { };

    public static int GetCurrency(Currencies currency)
    {
        return PlayerPrefs.GetInt("Currency_" + currency, 0);
    }

    public static bool HaveEnoughCurrency(Currencies currency, int value)
    {
        bool haveEnoughCurrency = false;
        int currentCurrency = GetCurrency(currency);
        // An equal balance counts as enough: a balance of 50 and a cost of 50 returns true and
        // leaves 0.
        if (currentCurrency >= value)
        {
            haveEnoughCurrency = true;
        }

        return haveEnoughCurrency;
    }

    public static bool ConsumeCurrency(Currencies currency, int value)
    {
        int currentCurrency = GetCurrency(currency);

        if (HaveEnoughCurrency(currency, value) == false)
        {
            return false;
        }

        currentCurrency -= value;

        PlayerPrefs.SetInt("Currency_" + currency, currentCurrency);

        OnChangeResources();

        AnalyticsManager.ReportEvent("CurrencySpended", currency.ToString(), value);
        Debug.Log("Currency consumed: " + currency + " >> " + value);
        return true;
    }

    public static void AddCurrency(Currencies currency, int value)
    {
        int currentCurrency = GetCurrency(currency);
        // Negative values are accepted and lower the balance without ConsumeCurrency's check.
        currentCurrency += value;

        PlayerPrefs.SetInt("Currency_" + currency, currentCurrency);

        OnChangeResources();
        Debug.Log("Currency added: " + currency + " >> " + value);
    }
}
