using UnityEngine;
using UnityEngine.UI;

public class UIIntValueAutoLerp : MonoBehaviour
{
    public StorageManager.Currencies valueType;

    private float valueHelper;

    private Text textValue;

    private void Start()
    {
        textValue = gameObject.GetComponent<Text>();
        valueHelper = StorageManager.GetCurrency(valueType);
        textValue.text = CustomUtils.GetIntFormated(Mathf.RoundToInt(StorageManager.GetCurrency(valueType)));
    }

    private void Update()
    {
        int currency = StorageManager.GetCurrency(valueType);
        if (currency != valueHelper)
        {
            // Eases toward the stored value; rounding hides the leftover gap.
            valueHelper = Mathf.Lerp(valueHelper, currency, Time.deltaTime * 2f);
        }
        textValue.text = CustomUtils.GetIntFormated(Mathf.RoundToInt(valueHelper));
    }
}
