public partial class FirstShell
{
    // The player already reached the first shell (and its cutscene) in this save
    public bool reachedFirstShellCutscene
    {
        get
        {
            return CrabFile.current != null && SaveDataMgr.data[ProgressData.ShallowsProgress.GotFirstShell].unlocked;
        }
    }
}
