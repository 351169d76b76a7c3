/*
 * Shows a tutorial pop-up once when an eligible player enters. Unlike TutorialTriggerZone,
 * destroyOnEnter removes the zone even when the pop-up was skipped.
 */
using System.Collections;
using UnityEngine;

public class TutorialTriggerZoneJump : TriggerZone
{
    public TutorialCollection.Tutorials tutorial;

    public override void EnterZone()
    {
        if (!entered)
        {
            entered = true;
            if (!Player.instance.inCutscene && Player.instance.alive &&
                Player.instance.respawning == false)
            {
                TutorialPopup.ActivatePopUp(TutorialCollection.GetTutorial(tutorial));
            } 
            if (destroyOnEnter)
            {
                Destroy(gameObject);
            }
        }
    }
}
