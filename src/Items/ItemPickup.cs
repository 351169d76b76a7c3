// Rolls of a picked-up item's rarity: a roll below ThresholdValue falls into the bracket (0-3) whose threshold it stays under.
public static class ItemPickup
{
    public const int ThresholdValue = 100;
    static readonly int[] thresholds = { 60, 85, 97 };

    public static int ClampIndex(int roll)
    {
        int i = 0;
        while (i < thresholds.Length && roll >= thresholds[i]) i++;
        return i;
    }
}
