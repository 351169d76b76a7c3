using UnityEngine;

public class CurrencyCollectable : Collectable
{
    public InventoryData.CURRENCY currencyType;
    public int amount;

    public override void OnCollect()
    {
        InventoryData.me.AcquireCurrency(amount, currencyType);
        base.OnCollect();
    }
}
