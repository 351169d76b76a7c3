using System.Collections.Generic;

//The localized strings of the current language, by key; a key with no entry shows its fallback
public static class Localization
{
    public static readonly Dictionary<string, string> table = new Dictionary<string, string>();

    public static string GetLocalizedString(string key, string fallback)
    {
        return table.TryGetValue(key, out var s) ? s : fallback;
    }
}
