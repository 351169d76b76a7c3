// Stand-in for Easy Save 3 (global ES3): keys saved in memory instead of the save file.
using System.Collections.Generic;

public static class ES3
{
    static readonly Dictionary<string, object> s_Keys = new Dictionary<string, object>();

    public static bool KeyExists(string key) => key != null && s_Keys.ContainsKey(key);
}
