public partial class seagullAnimatorController
{
    // Progress was saved or loaded: the seagulls play their save-point reaction
    public void OnSavePointReached(ProgressData data)
    {
        anim.SetTrigger("SavePointReached");
    }

    public void OnDestroy()
    {
        SaveDataMgr.OnProgressDataLoaded -= OnSavePointReached;
    }
}
