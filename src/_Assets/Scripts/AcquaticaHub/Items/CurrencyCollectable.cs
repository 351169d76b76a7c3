/*
 * On collection, adds amount of currencyType to the current run's wallet, then runs the base hook.
 */
using UnityEngine;

public class CurrencyCollectable : Collectable
{
    public InventoryData.CURRENCY currencyType;
    public int amount;

    public override void OnCollect()
    {
        CrabFile.current.inventoryData.wallet.AddCurrency(currencyType, amount);
        base.OnCollect();
    }
}
