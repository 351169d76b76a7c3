using System.Collections.Generic;

//Counts the named conditions a character is under (e.g. "sludged"), each as many times as it was added
public class StatGovernor
{
    readonly Dictionary<string, int> stats = new Dictionary<string, int>();

    public void AddStat(string stat, int amount)
    {
        stats[stat] = GetStat(stat) + amount;
    }

    public void RemoveStat(string stat, int amount)
    {
        stats[stat] = System.Math.Max(0, GetStat(stat) - amount);
    }

    public int GetStat(string stat)
    {
        return stats.TryGetValue(stat, out int n) ? n : 0;
    }
}
