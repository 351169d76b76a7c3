/// <summary>
/// Keeps achievement conditions as static flags that gameplay code sets, plus a counter store keyed
/// by string. noDevToolsUsed is the only flag that starts true, so it gets cleared rather than set.
/// </summary>
public static class AchievementManager
{
	public static bool acquiredCrab, acquiredFirstShell, acquiredFirstHammer;
	public static bool reachedResortTown, reachedArboretum, reachedGrove, reachedDarkDepths, reachedClifftops, reachedTheBeach;
	public static bool defeatedSpecterOfLove, defeatedRav, defeatedL4d3, defeatedSummitGuardian, finishedFirstPart;
	public static bool foundChesiresShell, collected7MSS, collected49MSS, hasMaxMssInAnyLevel, hasSpeedIniniteLevel;
	public static bool dockBuiltx1hit, escortedDockMaster, sapTreeRestored;
	public static bool noDevToolsUsed = true;

	// Counted progress toward achievements, by key
	public static readonly System.Collections.Generic.Dictionary<string, int> progress = new System.Collections.Generic.Dictionary<string, int>();

	public static void AddProgress(string key)
	{
		// Reads through GetProgress, so an unseen key counts from 0 and its first call stores 1.
		progress[key] = GetProgress(key) + 1;
	}

	public static int GetProgress(string key)
	{
		return progress.TryGetValue(key, out int count) ? count : 0;
	}
}
