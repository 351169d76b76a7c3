/*
 * Plays Voltai's plug-equip animation and then hands over to extendedChinSlamState. The routine
 * first waits out any TRANSITION character state and exits at once when no appliance is assigned.
 * It then stops the enemy and turns it toward the aggro target over half a second with a tween. It
 * waits for the animator to enter EquipPlug and then to leave it, and only then transitions.
 */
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
        while (voltai.state == Character.CHARACTERSTATE.TRANSITION)
        {
            yield return null;
        }
        if(currentAppliance == null)
        {
            ExitState();
            yield break;
        }

        // wait for self plug animation

        enemy.animator.CrossFade("EquipPlug", 0.1f);
        enemy.velocity = Vector3.zero;
        enemy.SetLook(transform.forward);
        enemy.agent.updateRotation = false;
        var rotTween = enemy.transform.DOLookAt(enemy.aggroTarget.transform.position, 0.5f);
        while (!enemy.animator.GetCurrentAnimatorStateInfo(0).IsName("EquipPlug"))
        {
            yield return null;
        }
        while (enemy.animator.GetCurrentAnimatorStateInfo(0).IsName("EquipPlug"))
        {
            yield return null;
        }
        enemy.TransitionStates(this, extendedChinSlamState);
    }
    #endregion
}
