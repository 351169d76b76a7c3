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
                HUD.singleton.showstopper.Queue(TutorialCollection.GetTutorial(tutorial));
            } 
            if (destroyOnEnter)
            {
                Destroy(gameObject);
            }
        }
    }
}
