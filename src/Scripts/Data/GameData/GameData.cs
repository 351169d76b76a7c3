using System.Collections.Generic;

// The developer readouts that the god-mode overlay (GodmodeReadout) shows, by category
public class GameData
{
    public static GameData instance = new GameData();

    public enum ReadoutCategory { General, Player, Combat, Camera }

    public class DevData
    {
        public readonly List<string> lines = new List<string>();

        public string Log()
        {
            return string.Join("\n", lines);
        }
    }

    public Dictionary<ReadoutCategory, DevData> categoryData = new Dictionary<ReadoutCategory, DevData>();
}
