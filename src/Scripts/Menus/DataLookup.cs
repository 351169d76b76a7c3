using UnityEngine;

// Look-ups of the play-test course data.
public static class DataLookup {
    public class LevelSelectData {
        public string name;
        public string courseLink;
        public KeyCode debugKey = KeyCode.LeftShift;
    }

    public static LevelSelectData lsd = new LevelSelectData();

    // The play-test course's level: the scene named after it.
    public static string LookUpSwoleRow() {
        return lsd.name.Replace(" ", "");
    }
}
