using TMPro;
using UnityEngine;

// Shows an amount of a currency
public class CurrencyCounter : MonoBehaviour
{
    public TextMeshProUGUI amountText;
    public int amount;

    public void SetToAmount(int amount)
    {
        this.amount = amount;
        amountText.text = amount.ToString();
    }
}
