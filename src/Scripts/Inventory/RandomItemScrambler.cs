// The level reached in the whorl-bought player HP bonus (index into InventoryData.fibArray).
public static class RandomItemScrambler
{
    public static int currentLevel;
}
