using UnityEngine;

//An urchin that follows its thrower when he teleports
public class AntDaProjectile : UrchinTossUrchin
{
    public Animator animator;

    public void CrossfadeTeleport()
    {
        animator.CrossFadeInFixedTime("Teleport", .1f);
    }
}
