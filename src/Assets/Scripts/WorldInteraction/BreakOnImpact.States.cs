public partial class BreakOnImpact
{
    // Time since the broken pieces began to despawn
    public float timeElapsed;

    // A prop broken earlier in this session shows broken again
    public void CheckStates()
    {
        if (!ObjectBroken.IsBroken(gameObject)) return;
        intactObjectParent.SetActive(false);
        brokenObjectParent.SetActive(true);
    }
}
