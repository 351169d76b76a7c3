public partial class FirstShell
{
    // the player already reached the first shell (and its cutscene) in this save
    public bool reachedFirstShellCutscene => CrabFile.current != null && SaveDataMgr.data[ProgressData.ShallowsProgress.GotFirstShell].unlocked;
}
