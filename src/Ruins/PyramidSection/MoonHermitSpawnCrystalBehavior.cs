/*
 * While its animator state runs, summons a crystal from the mimic every crystalInterval seconds at
 * crystalOffset in the mimic's local space.
 */
using UnityEngine;

public class MoonHermitSpawnCrystalBehavior : StateMachineBehaviour
{
    public HermitMimic mimic;
    public Vector3 crystalOffset;

    public float crystalInterval;
    public float tick;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        tick += Time.deltaTime;

        if(tick >= crystalInterval)
        {
            mimic.SummonCrystal(mimic.transform.TransformPoint(crystalOffset));
            // Resetting to zero drops any overshoot. tick is not reset when the state is entered,
            // so time left from an earlier run carries over.
            tick = 0f;
        }
    }
}
