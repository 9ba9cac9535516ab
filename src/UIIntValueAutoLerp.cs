/*
 * Shows a stored currency in a Text and eases the displayed number toward the current value each
 * frame, so changes count up or down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIntValueAutoLerp : MonoBehaviour
{
    public StorageManager.Currencies valueType;

    private float shownValue;

    private Text textValue;

    private void Start()
    {
        textValue = gameObject.GetComponent<Text>();
        shownValue = StorageManager.GetCurrency(valueType);
        textValue.text = CustomUtils.GetIntFormated(Mathf.RoundToInt(StorageManager.GetCurrency(valueType)));
    }

    private void Update()
    {
        int currency = StorageManager.GetCurrency(valueType);
        if (currency != shownValue)
        {
            // Easing only approaches the value; rounding shows the exact integer once the gap is
            // within 0.5.
            shownValue = Mathf.Lerp(shownValue, currency, Time.deltaTime * 2f);
        }
        textValue.text = CustomUtils.GetIntFormated(Mathf.RoundToInt(shownValue));
    }
}
