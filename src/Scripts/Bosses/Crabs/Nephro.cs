using FMODUnity;
using UnityEngine;

public class Nephro : Lobster
{
    public bool playedGrabBanter = false;
    public static bool playedGrabTutorial = false;
    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);

        WorldHandler.instance.onWorldHandled += BossFightManager.instance.DefeatBoss;
    }

    public void TryGrabBanter()
    {
        if (playedGrabBanter) return;
        playedGrabBanter = true;
        BossBanter.TryTriggerBanterNextTime("NephroGrab");

    }

    public void PlayGrabTutorial()
    {
        if (playedGrabTutorial) return;
        TutorialPromptSpawner tut = GetComponentInChildren<TutorialPromptSpawner>();
        
        if (tut != null)
        {
            LeanTween.delayedCall(1, () => { 
                playedGrabTutorial = true;
                tut.PlayPrompt();
            });
        }
    }
}
