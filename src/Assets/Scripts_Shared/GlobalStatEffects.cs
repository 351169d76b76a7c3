using System.Collections.Generic;

// Stats the whole game adds to everything of one source (the stowaways...): listed under the source, added to its totals.
public static class GlobalStatEffects
{
    public const string STOWAWAY = "Stowaway";
    public static readonly Dictionary<string, List<StatBlock.GameStat>> effects = new Dictionary<string, List<StatBlock.GameStat>>();

    public static void GetEffectsFromGlobals(string source, List<StatBlock.GameStat> into)
    {
        if (effects.TryGetValue(source, out var list)) into.AddRange(list);
    }
}
