// Looks a localisation key up; no translation tables ship with the game, so a key reads as itself (as LocalizedText).
public static class GemLocalization
{
    public static string GetAndReplace(string key)
    {
        return key ?? "";
    }

    public static string Localized(this string key)
    {
        return GetAndReplace(key);
    }
}
