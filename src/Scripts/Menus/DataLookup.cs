using UnityEngine;

// Look-ups of the play-test course data.
public static class DataLookup {
    public class LevelSelectData {
        public string name;
        public string courseLink;
        public KeyCode debugKey = KeyCode.LeftShift;
    }

    public static LevelSelectData lsd = new LevelSelectData();

    // Every adaptation of the active file's inventory, in its order.
    public static System.Collections.Generic.List<AdaptationCollectable> adaptationCollectables
    {
        get
        {
            // An entry whose lookup is not an AdaptationCollectable comes out null, so positions
            // stay aligned with the inventory.
            return CrabFile.current.inventoryData.umamiAttacks.ConvertAll(s => s.LookupItem() as AdaptationCollectable);
        }
    }

    // Every stowaway of the active file's inventory, in its order.
    public static System.Collections.Generic.List<StowawayCollectable> stowawayCollectables
    {
        get
        {
            return CrabFile.current.inventoryData.passengers.ConvertAll(s => s.LookupItem() as StowawayCollectable);
        }
    }

    // The encounters the test gym and the fight club load, kept under Resources/Encounters.
    public static EncounterData[] encounters { get { return Resources.LoadAll<EncounterData>("Encounters"); } }

    public static EncounterData LookUpMidBoss(string name) {
        // Null when no encounter has that name; the first match wins.
        return System.Array.Find(encounters, d => d.name == name);
    }

    // The play-test course's level: the scene named after it.
    public static string LookUpCourseSceneName() {
        // Only spaces are removed, e.g. "Open Sea" gives "OpenSea".
        return lsd.name.Replace(" ", "");
    }
}
