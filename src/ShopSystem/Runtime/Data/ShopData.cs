/*
 * A shop asset that lists ShopItems under a StoreSaveData.ShopID, with StoreSaveData loading its
 * stock from the save and checking what the player can afford. Replicate makes a separate runtime
 * ShopData with copied items.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "NewShopData", menuName = "Game Data/Shop/ShopData")]
public class ShopData : ShopDataBase
{
    public StoreSaveData.ShopID shopID;

	public List<ShopItem> items;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ShopData Replicate()
	{
		// Only shopID and items are carried over; warpNotificationIcon is left unset and
		// operational takes its default of true. Each item is a shallow MemberwiseClone, so its
		// Cost objects, costArray and mySpawnedObjects list stay shared with the original.
		ShopData output = CreateInstance<ShopData>();
		output.shopID = shopID;
        output.items = new List<ShopItem>();
        foreach (var item in items)
        {
            output.items.Add(item.Copy());
        }
        return output;
	}
	
    [Button()]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AssignNames()
    {
        for (int i = 0; i < items.Count; ++i)
        {
            items[i].AssignName();
        }
    }

    [Button()]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ShopData UpdateStockFromSave()
    {
        StoreSaveData.UpdateStockFromSave(this);
        // Returns this so the call can be chained.
        return this;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetItemIndex(string index)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            // Names come from AssignName (the item's uniqueID); the first match wins, and -1 means
            // no item has that name.
            if (items[i].name == index)
            {
                return i;
            }
        }
        return -1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool UpdateAndCheckAffordability()
    {
        return StoreSaveData.CheckAffordability(sourceData: this);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool HasAffordableItem()
    {
        return StoreSaveData.HasAffordableItem(sourceData: this);
    }
}
