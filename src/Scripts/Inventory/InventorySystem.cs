using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// What an inventory list shows: the wallet's currencies, or the items of one category (ANY_LOST: nothing)
public enum ListFromQuestTag { ANY_LOST, CURRENCY, Shell, Internal, Upgrade, Crystal, Minimal }

// One line of an inventory list: a currency or an item, and how many the player holds
public class RewardInfo
{
    public ListFromQuestTag tag;
    public string name;
    public int amount;
    public Sprite icon;
}

// The current save's inventory as lists of rewards: its currencies and its held items.
public class InventorySystem
{
    public static readonly InventorySystem singleton = new InventorySystem();

    public List<RewardInfo> currencyList
    {
        get
        {
            InventoryData.Wallet wallet = CrabFile.current.inventoryData.wallet;
            return new[] { InventoryData.CURRENCY.UmamiCrystals, InventoryData.CURRENCY.Clips }
                .Select(c => new RewardInfo { tag = ListFromQuestTag.CURRENCY, name = c.ToString(), amount = wallet[c] }).ToList();
        }
    }

    public List<RewardInfo> materialList
    {
        get
        {
            return CrabFile.current.inventoryData.inventory.Where(s => s.amount > 0 && s.LookupItem() != null)
                .Select(s => new RewardInfo { tag = (ListFromQuestTag)Enum.Parse(typeof(ListFromQuestTag), s.itemData.category.ToString()), name = s.itemData.GetLocalizedName(), amount = s.amount, icon = s.itemData.GetIcon() }).ToList();
        }
    }
}

public static class RewardInfoExtensions
{
    public static IEnumerable<RewardInfo> FilterQuestTag(this List<RewardInfo> rewards, ListFromQuestTag tag)
    {
        return rewards.Where(r => r.tag == tag);
    }
}
