// The user settings' values by name, or the given default when one was never set
public static class SaveFile
{
    public static object ReadProperty(string key, object defaultValue)
    {
        return UserSettings.current.valueTable.ContainsKey(key) ? UserSettings.GetSlider(key) : defaultValue;
    }
}
