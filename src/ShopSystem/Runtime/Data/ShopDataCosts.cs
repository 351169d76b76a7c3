/*
 * A price made of umami, clips and a list of junk items, with a check against the player's current
 * stats and inventory and a method that deducts the whole price at once.
 */
using System;
using UnityEngine;

[Serializable]
public class Cost
{
    public int umamiCost;
    public int clipCost;
    public JunkCollectable[] itemCost;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Cost Copy()
    {
        int i;
        // Each item entry is rebuilt, so the copy's amounts are its own while the item data
        // references stay shared. itemCost must not be null.
        JunkCollectable[] phreakingItemCost = new JunkCollectable[itemCost.Length];
        for (i = 0; i < itemCost.Length; ++i)
        {
            phreakingItemCost[i] = new JunkCollectable(itemCost[i].itemData, itemCost[i].amount);
        }

        Cost c = new Cost {umamiCost = umamiCost, clipCost = clipCost, itemCost = phreakingItemCost};
        return c;
    }
    
    public bool playerCanAfford
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // Example: umamiCost 30 against 25 umami fails here, before clips or items are looked
            // at.
            if (StatManager.instance.statUmami < umamiCost)
            {
                return false;
            }
            if (StatManager.instance.statUmamiBox < clipCost)
            {
                return false;
            }
            if (itemCost.Length > 0)
            {
                for (int i = 0; i < itemCost.Length; ++i)
                {
                    if (CrabFile.current.inventoryData.GetAmount(itemCost[i].itemData) < itemCost[i].amount)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TakeCost()
    {
        // Nothing is deducted unless every part is affordable, so a failed call leaves stats and
        // inventory unchanged.
        if (playerCanAfford == false)
        {
            return false;
        }
        
        StatManager.instance.AdjustStat(StatManager.StatType.UMAMI, -umamiCost, true);
        StatManager.instance.AdjustStat(StatManager.StatType.UMAMI_BALANCE_BOX, -clipCost, true);
        for (int i = 0; i < itemCost.Length; ++i)
        {
            CrabFile.current.inventoryData.AdjustAmount(itemCost[i].itemData, -itemCost[i].amount);
        }

        return true;
    }
}
