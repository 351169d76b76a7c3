/*
 * Keeps one Quest per name in a shared dictionary, making it on first request, and stores
 * objective completion as an int in the current save. Each quest has an event log, whose stat
 * lookups find the first logged stat modifier for a stat.
 */
using System.Collections.Generic;
using UnityEngine;

//A quest of the save: its objectives are kept in the current CrabFile, its log lives for the session
public class Quest
{
    public static Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
    public string name;
    public EventLog log = new EventLog();

    public static Quest GetQuest(string questName)
    {
        if (!quests.TryGetValue(questName, out Quest quest))
            quests[questName] = quest = new Quest { name = questName };
        return quest;
    }

    public void SetObjectiveCompleted(int objective)
    {
        // For example, objective 2 of quest "Tide" is stored as key Tide_objective2 with value 1.
        CrabFile.current.SetInt(name + "_objective" + objective, 1);
    }
}

public class EventLog
{
    public List<LogEvent> lineEvents = new List<LogEvent>();

    public LogEvent GetLoggedItemOfStat(StatBlock.GameStat stat)
    {
        // Only StatModifierLogEvent entries match, and the earliest one added wins.
        return lineEvents.Find(l => l is StatModifierLogEvent s && s.statModifier.stat == stat);
    }

    public bool IsLoggedItemStatModified(StatBlock.GameStat stat)
    {
        return GetLoggedItemOfStat(stat) != null;
    }
}

public class LogEvent
{
    public Entity source;
    /// <summary>
    /// Set from Time.time when the event is created.
    /// </summary>
    public float time = Time.time;
}

public class StatModifierLogEvent : LogEvent
{
    public class StatModifier
    {
        public StatBlock.GameStat stat;
        public float modifier;
    }

    public StatModifier statModifier;

    public StatModifierLogEvent(StatBlock.GameStat stat, float modifier, Entity source)
    {
        statModifier = new StatModifier { stat = stat, modifier = modifier };
        this.source = source;
    }
}
