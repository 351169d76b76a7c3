using UnityEngine;

public class ShellGun : Shell
{
    public ParticleSystem muzzleFire;
    public Vector3 shellPanPositionOffset;

    public override void OnWear(Transform wearSpot, bool wearAsHammer = false)
    {
        // Heavy shells gain 2000 defence while worn. This changes the shared ShellStats asset, so
        // every shell using it sees the change.
        base.OnWear(wearSpot, wearAsHammer);
        //You should not be able to back stab with heavy weighted shells!
        if (SHELLSTATS.weight == ShellStats.WEIGHT.Heavy)
            stats.defStat += 2000;
    }
    public override void OnRemove(bool wasHammer = false)
    {
        // Takes back the 2000 added in OnWear. The two calls must stay paired, or the asset keeps
        // the change.
        base.OnRemove(wasHammer);
        if (SHELLSTATS.weight == ShellStats.WEIGHT.Heavy)
            stats.defStat -= 2000;
    }
}
