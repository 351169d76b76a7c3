// The settings that change how the game plays rather than how it looks.
public class SettingsData
{
    public enum Vocality { Off, Concise, Complete }

    public static SettingsData data = new SettingsData();

    // Spoken dialogue: none (silent variants of each dialogue), short or all of it.
    public Vocality vocality = Vocality.Complete;
}
