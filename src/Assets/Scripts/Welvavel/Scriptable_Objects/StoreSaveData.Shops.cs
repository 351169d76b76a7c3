using UnityEngine;

// The shops' stock and affordability, read against the purchases saved in the active file.
public partial class StoreSaveData
{
    static StoreSaveData current { get { return CrabFile.current.storeData; } }

    // Takes what the save says was bought off the shop's stock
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

    // The blacksmith can upgrade the crab's fork and the crab can pay
    public static bool HasAffordableItemForkUpgrade()
    {
        NPC_Blacksmith blacksmith = Object.FindObjectOfType<NPC_Blacksmith>();
        return blacksmith != null && blacksmith.isHoldingUpgradeable;
    }

    // A skill of the shop not learned yet whose cost the player's skill points cover
    public static bool HasAffordableItemSkillTree(System.Collections.Generic.List<SkillTreeData> skills)
    {
        foreach (SkillTreeData skill in skills)
            if (!skill.skill.IsUnlocked() && skill.CheckPurchase(skill.skill))
                return true;
        return false;
    }

    // The next stowaway training can be bought
    public static bool HasAffordableItemMoonSigils()
    {
        return PersistentDeathCounter.purchasedPassengerTrainingAmount < StowawayUpgradeData.upgradeData.Length && PersistentDeathCounter.Crystals >= StowawayUpgrade.cost;
    }
}
