using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Dreamteck.Splines;
using Animancer;
using MoreMountains.Feedbacks;
using DG.Tweening;

public class VoltaiEquipPlugState : VoltaiState
{
    public AIState swimState;
    public VoltaiAppliance currentAppliance;
    public AIState extendedChinSlamState;

    #region UpdateLoop
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerator UpdateStateRoutine()
    {
        while (voltai.notFinishedSpawning)
        {
            yield return null;
        }
        if(currentAppliance == null)
        {
            End();
            yield break;
        }

        // wait for self plug animation

        anim.PlayAnimationByName("EquipPlug", crossFadeTime: 0.1f);
        ai.cc.velocity = Vector3.zero;
        ai.cc.destinationHeading = transform.forward;
        ai.cc.autoRotate = false;
        var rotTween = ai.body.DOLookAt(mainAIState.currentTarget.transform.position, 0.5f);
        while (anim.IsPlayingAnimation("EquipPlug"))
        {
            yield return null;
        }
        TryChangeState(extendedChinSlamState, true);
    }
    #endregion
}
