// Stand-in for Steamworks.NET (namespace Steamworks): SteamAPI and SteamUserStats — no Steam client here, so Init fails; stats and achievements are kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => false;
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> s_Stats = new Dictionary<string, int>();
        static readonly HashSet<string> s_Achievements = new HashSet<string>();

        public static bool SetStat(string pchName, int nData)
        {
            if (string.IsNullOrEmpty(pchName)) return false;
            s_Stats[pchName] = nData;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return pchName != null && s_Stats.TryGetValue(pchName, out pData);
        }

        public static bool SetAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName)) return false;
            s_Achievements.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && s_Achievements.Contains(pchName);
            return !string.IsNullOrEmpty(pchName);
        }

        public static bool ClearAchievement(string pchName) => pchName != null && s_Achievements.Remove(pchName);

        // Nothing to upload to: the values already live in memory.
        public static bool StoreStats() => true;
    }
}
