using UnityEngine;

// The player's spendable stats, read from and written to the active save: umami crystals and clips live in its
// inventory wallet, skill points in its value table.
public class StatManager
{
    public enum StatType { UMAMI, UMAMI_BALANCE_BOX, NEYMPOINTS }

    public const string INT_NEYMPOINTS = "statNeymPoints";

    public static readonly StatManager instance = new StatManager();

    // Purchases made at a shop pay through their Cost, not with skill points
    public bool atShop;

    static CrabFile file { get { return CrabFile.current; } }

    public int statUmami { get { return GetStat(StatType.UMAMI); } }
    public int statUmamiBox { get { return GetStat(StatType.UMAMI_BALANCE_BOX); } }
    public int statNeymPoints { get { return GetStat(StatType.NEYMPOINTS); } }

    public int GetStat(StatType type)
    {
        switch (type)
        {
            case StatType.UMAMI:
                return file.inventoryData.wallet[InventoryData.CURRENCY.UmamiCrystals];
            case StatType.UMAMI_BALANCE_BOX:
                return file.inventoryData.wallet[InventoryData.CURRENCY.Clips];
            default:
                return file.GetInt(INT_NEYMPOINTS);
        }
    }

    // clampToZero keeps a stat from going below nothing
    public void AdjustStat(StatType type, int amount, bool clampToZero)
    {
        int value = GetStat(type) + amount;
        if (clampToZero) value = Mathf.Max(0, value);
        switch (type)
        {
            case StatType.UMAMI:
                file.inventoryData.wallet[InventoryData.CURRENCY.UmamiCrystals] = value;
                break;
            case StatType.UMAMI_BALANCE_BOX:
                file.inventoryData.wallet[InventoryData.CURRENCY.Clips] = value;
                break;
            default:
                file.SetInt(INT_NEYMPOINTS, value);
                break;
        }
    }
}
