public static class AchievementManager
{
	public static bool acquiredCrab, acquiredFirstShell, acquiredFirstHammer;
	public static bool reachedResortTown, reachedArboretum, reachedGrove, reachedDarkDepths, reachedClifftops, reachedTheBeach;
	public static bool defeatedSpecterOfLove, defeatedRav, defeatedL4d3, defeatedSummitGuardian, finishedFirstPart;
	public static bool foundChesiresShell, collected7MSS, collected49MSS, hasMaxMssInAnyLevel, hasSpeedIniniteLevel;
	public static bool dockBuiltx1hit, escortedDockMaster, sapTreeRestored;
	public static bool noDevToolsUsed = true;
}
