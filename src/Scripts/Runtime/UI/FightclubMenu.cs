using System.Collections.Generic;
using UnityEngine;

// The fight club's window: its list shows the encounters, the chosen one is fought in the club's encounter.
public class FightclubMenu : MenuWindow
{
    public Encounter encounter;
    public EncounterData selected;
    public Player fighter;
    public List<Enemy> enemies;

    // The best share of each encounter's enemies beaten so far
    public static Dictionary<EncounterData, float> bestScores = new Dictionary<EncounterData, float>();

    public static void RecordScore(EncounterData data, float score)
    {
        if (!bestScores.TryGetValue(data, out float best) || score > best)
            bestScores[data] = score;
    }

    public static string GetScorePercent(EncounterData data)
    {
        return Mathf.RoundToInt((bestScores.TryGetValue(data, out float score) ? score : 0f) * 100f) + "%";
    }

    // The enemies a test gym offers to fight
    public class JoinableItem
    {
        public Sprite icon;
        public string title, description;
        public bool idle;
    }
    public List<JoinableItem> joinableItems = new List<JoinableItem>();

    public void AddJoinableItem(Sprite icon, string title, string description, bool idle)
    {
        joinableItems.Add(new JoinableItem { icon = icon, title = title, description = description, idle = idle });
    }

    public void Select(EncounterData data)
    {
        selected = data;
    }

    public void StartFight(EncounterData data)
    {
        Select(data);
        Close();
        encounter.encounter = data;
        encounter.SpawnHere();
    }
}
