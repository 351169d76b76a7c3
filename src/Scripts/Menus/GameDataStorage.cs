// Menu state kept for the whole session.
public static class GameDataStorage {
    public static bool playTestMode;
    public static int debugMode;
    // The menu the play-test session opened last, and the test gym's AI readout switch.
    public static MenuWindow currentMenu;
    public static bool showBrain;
    // The pause menu is showing a tutorial prompt: it stays open until the prompt is done.
    public static bool tutorialPromptOpen;
    // The stowaways' weight the crab carries, and the most it can carry.
    public static int stowawayWeightMax = 4;

    // The adaptations the crab has learned.
    public static System.Collections.Generic.List<AdaptationCollectable> collectedAdaptations
    {
        get
        {
            return CrabFile.current.inventoryData.umamiAttacks.FindAll(s => s.amount > 0).ConvertAll(s => s.LookupItem() as AdaptationCollectable);
        }
    }

    // The stowaways worn, how many of a stowaway the file holds (by its ID), and how many weightless (trading) ones are worn.
    public static System.Collections.Generic.List<StowawayCollectable> equippedStowaways
    {
        get
        {
            return PassengerManager.instance.activeStowaways;
        }
    }

    public static int GetCapsuleAmount(StowawayCollectable cap)
    {
        return cap.GetInventorySlot()?.amount ?? 0;
    }

    public static System.Collections.Generic.Dictionary<string, int> capsulePurchaseCount
    {
        get
        {
            return System.Linq.Enumerable.ToDictionary(CrabFile.current.inventoryData.passengers, s => s.name, s => s.amount);
        }
    }

    public static int tradeBonusCurrent
    {
        get
        {
            return equippedStowaways.FindAll(s => s != null && s.weight <= 0).Count;
        }
    }

    public static int stowawayWeightCurrent
    {
        get
        {
            return PassengerManager.instance != null ? PassengerManager.instance.currentWeight : 0;
        }
    }
}
