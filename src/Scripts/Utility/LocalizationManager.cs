using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's language, kept in the user settings.
/// </summary>
public class LocalizationManager
{
    public static LocalizationManager instance = new LocalizationManager();

    public const string LANGUAGE_KEY = "lang";

    // Only the EFIGSP font is being loaded
    public bool loadFontOnly;

    public static List<LocalizedText.Language> GetLanguageList()
    {
        return Enum.GetValues(typeof(LocalizedText.Language)).Cast<LocalizedText.Language>().ToList();
    }

    public static void SetCurrentLanguage(string language)
    {
        UserSettings.SetInt(LANGUAGE_KEY, (int)Enum.Parse<LocalizedText.Language>(language));
    }
}
