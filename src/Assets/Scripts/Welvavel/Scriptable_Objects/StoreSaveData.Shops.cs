using UnityEngine;

// The shops' stock and affordability, read against the purchases saved in the active file.
public partial class StoreSaveData
{
    static StoreSaveData current => CrabFile.current.storeData;

    // takes what the save says was bought off the shop's stock
    public static void UpdateStockFromSave(ShopData data)
    {
        foreach (var sale in current.shopLists[(int)data.shopID].sales)
        {
            int i = data.GetItemIndex(sale.itemID);
            if (i != -1)
                data.items[i].stock = Mathf.Max(0, data.items[i].stock - sale.count);
        }
    }

    public static bool CheckAffordability(ShopData sourceData)
    {
        return HasAffordableItem(sourceData.Replicate().UpdateStockFromSave());
    }

    public static bool HasAffordableItem(ShopData sourceData)
    {
        foreach (var item in sourceData.items)
        {
            Cost cost = item.GetCost();
            if (cost != null && cost.playerCanAfford)
                return true;
        }
        return false;
    }
}
