using UnityEngine;
using UnityEngine.Animations.Rigging;

// The arena finale's shared steps: InitializeHandIK switches on the hand IK of a cutscene's content.
public static class ArenaFinaleGlobalHandler
{
    public static void InitializeHandIK(GameObject content)
    {
        foreach (TwoBoneIKConstraint ik in content.GetComponentsInChildren<TwoBoneIKConstraint>(true))
        {
            ik.enabled = true;
            ik.weight = 1;
        }
    }
}
