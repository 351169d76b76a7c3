using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// One level the player can buy at a Moon Snail Shell with microplastics; the levels, in order, live under Resources/PlayerLevels.
[CreateAssetMenu(fileName = "NewPlayerLevel", menuName = "Game Data/Player Level")]
public class PlayerLevel : ScriptableObject
{
    public int level;
    public int cost;
    public string phraseKey;

    static List<PlayerLevel> _levels;

    public static List<PlayerLevel> levels
    {
        get
        {
            return _levels ??= Resources.LoadAll<PlayerLevel>("PlayerLevels").OrderBy(x => x.level).ToList();
        }
    }

    public static List<PlayerLevel> _Max { get { return levels; } }

    public static explicit operator PlayerLevel(int level)
    {
        return levels.Find(x => x.level == level);
    }

    public static PlayerLevel GetByIndex(int index)
    {
        return levels[index];
    }

    public static int IndexOf(string levelName)
    {
        return levels.FindIndex(x => x.name == levelName);
    }

    // The index of the highest level bought when levelPos levels are
    public static int GetFirst(int levelPos)
    {
        return Mathf.Min(levelPos, levels.Count) - 1;
    }
}
