// Stand-in for Steamworks.NET (namespace Steamworks): SteamAPI and SteamUserStats — no Steam client runs here, so Init fails and the stats and achievements calls are refused.

namespace Steamworks
{
    public static class SteamAPI
    {
        // There is no Steam client to connect to.
        public static bool Init()
        {
            return false;
        }
    }

    // Without a successful Init, Steam answers every stats call with false and keeps nothing.
    public static class SteamUserStats
    {
        public static bool SetStat(string pchName, int nData)
        {
            return false;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool ClearAchievement(string pchName)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }
    }
}
