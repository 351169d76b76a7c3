/*
 * Defines one shop line: the item sold, its price per stock level in costArray, stock counts and
 * an optional prerequisite. GetCost picks the price for the current stock, and stowaway items are
 * built from a single cost.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public class ShopItem
{
    [HideInInspector]
    public string name;
    public string descriptionOverride;
    [OnValueChanged("AssignName")] public CollectableItemData item;
    
    public Cost cost; //Legacy, not needed anymore as all items use cost array
    public Cost[] costArray;
    
    public int stock;
    public int extraStock;

    public CollectableItemData prerequisite;

    public bool hasBeenIncreased;
    public bool isLostStowaway;
    public int cachedAdd;
    public List<GameObject> mySpawnedObjects = new List<GameObject>();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Cost GetCost()
    {
        // An item collected once costs costArray[0] until the player holds it, and from then on
        // has no price (null).
        if (item.groupMode == CollectableItemData.CollectGroupMode.CollectOnce)
        {
            if (costArray != null)
            {
                if (CrabFile.current.inventoryData.HasItem(item))
                {
                    return null;
                }
                return costArray[0];
            }
        }
        // Effective stock is stock, plus one when u_VitoriaButtslam is unlocked, plus extraStock;
        // the price is costArray at that stock minus one. Example: stock 2, skill locked and
        // extraStock 0 give costArray[1], and stock 0 gives null.
        int safeStock = stock + (SkillTreeUnlocks.u_VitoriaButtslam.IsUnlocked() ? 1 : 0) + extraStock;

        if (safeStock - 1 >= 0 && safeStock - 1 < costArray.Length)
        {
            return costArray[safeStock - 1];
        }
        return null;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AddStockForStowaways(int additional)
    {
        // Only the cachedAdd tally grows; stock itself is unchanged here.
        cachedAdd += additional;
    }

    #region Stowaways

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ShopItem MakeStowawayShopItem(CollectableItemData stowawayCollectable, Cost c, int s)
    {
        ShopItem si = new ShopItem();
        si.item = stowawayCollectable;
        si.costArray = new[] {c};
        // With one cost, stock 1 maps to that cost in GetCost and stock 0 maps to null; name stays
        // null until AssignName runs.
        si.stock = s;
        return si;
    }
    
    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AssignName()
    {
        if (item != null)
            name = item.uniqueID;
    }
    
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ShopItem Copy()
    {
		// Shallow copy: cost, costArray and mySpawnedObjects are shared with this item.
		return (ShopItem)MemberwiseClone();
    }
}
