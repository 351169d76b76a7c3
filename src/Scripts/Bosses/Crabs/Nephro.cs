/*
 * A Lobster boss that reports its defeat on death. It queues its grab banter at most once per
 * instance and shows the grab tutorial once across all instances through a static flag.
 */
using FMODUnity;
using UnityEngine;

public class Nephro : Lobster
{
    public bool playedGrabBanter = false;
    public static bool playedGrabTutorial = false;
    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);

        BossFightManager.instance.DefeatBoss();
    }

    public void TryGrabBanter()
    {
        if (playedGrabBanter) return;
        // The flag is set before queuing, so repeated calls on the same instance never queue the
        // banter again.
        playedGrabBanter = true;
        BossBanter.TryTriggerBanterNextTime("NephroGrab");

    }

    public void PlayGrabTutorial()
    {
        if (playedGrabTutorial) return;
        TutorialTriggerZone tut = GetComponentInChildren<TutorialTriggerZone>();
        
        if (tut != null)
        {
            // The static flag is set only when the one-second delayed call fires; with no child
            // TutorialTriggerZone, nothing is scheduled and the flag stays false.
            LeanTween.delayedCall(1, () => { 
                playedGrabTutorial = true;
                tut.EnterZone();
            });
        }
    }
}
