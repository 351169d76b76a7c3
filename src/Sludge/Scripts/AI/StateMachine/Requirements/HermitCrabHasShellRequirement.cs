/*
 * Passes when the mimic's hasMimic flag matches the configured hasShell value.
 */
using UnityEngine;

public class HermitCrabHasShellRequirement : AIStateValidityCheck
{
    public bool hasShell;
    public HermitMimic mimic;
    public override bool MeetsRequirement()
    {
        return hasShell == mimic.hasMimic;
    }
}
