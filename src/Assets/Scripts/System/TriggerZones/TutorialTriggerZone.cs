using System.Collections;
using NaughtyAttributes;
using UnityEngine;

public class TutorialTriggerZone : TriggerZone
{
    [BoxGroup("Mini Prompt")]
    public bool hasMiniPrompt = false;

    [BoxGroup("Mini Prompt")]
    [ShowIf("hasMiniPrompt")]
    public TutorialCollection.Tutorials tutorial;

    [BoxGroup("Showstopper")]
    public bool hasShowstopper;

    [BoxGroup("Showstopper")]
    [ShowIf("hasShowstopper")]
    public TutorialCollection.Tutorials showstopper;

    [BoxGroup("Dialogue")]
    public string chatterBeforeTutorial;

    [ShowIf("HasChatter")]
    [BoxGroup("Dialogue")]
    public bool destroyIfSeenChatter;

    public bool HasChatter => !string.IsNullOrEmpty(chatterBeforeTutorial);
    public bool seen = false;
    
    public void OnEnable()
    {
        if(TutorialCollection.HasUnread(tutorial)) seen = false;
    }

    public override void EnterZone()
    {
        if (!entered)
        {
            entered = true;
            if (!Player.instance.inCutscene && Player.instance.alive &&
                Player.instance.respawning == false)
            {
                StartCoroutine(DisplayTutorialRoutine());
            } 
            if (destroyOnEnter)
            {
                Destroy(gameObject);
            }
        }
    }

    public IEnumerator DisplayTutorialRoutine()
    {
        if (hasMiniPrompt)
        {
            if (HasChatter && !seen)
            {
                ChatterBox cb = HUD.singleton.chatter.ChatterBoxFromRawText(chatterBeforeTutorial);
                bool chatterPlayed = false;
                cb.onComplete.AddListener(() => chatterPlayed = true);
                cb.Display();
                yield return new WaitUntil(() => chatterPlayed);
                if (destroyIfSeenChatter) Destroy(gameObject);
            }

            seen = true; 
            if (!TutorialCollection.SeenTutorial(tutorial))
            {
                HUD.singleton.tutorial.Queue(
                    TutorialCollection.GetTutorial(tutorial)
                );
            }
        }

        if (hasShowstopper)
        {
            if (HasChatter && !seen)
            {
                ChatterBox cb = HUD.singleton.chatter.ChatterBoxFromRawText(chatterBeforeTutorial);
                bool chatterPlayed = false;
                cb.onComplete.AddListener(() => chatterPlayed = true);
                cb.Display();
                
                yield return new WaitUntil(() => chatterPlayed);
                if (destroyIfSeenChatter) Destroy(gameObject);
            }
            
            seen = true;
            if (!TutorialCollection.SeenTutorial(showstopper))
            {
                HUD.singleton.showstopper.Queue(
                    TutorialCollection.GetTutorial(showstopper)
                );
            }
        }

        yield break;
    }
    
}
