/*
 * Shows a tutorial once when the player enters. Optional dialogue chatter plays first, then a side
 * prompt for the mini-prompt tutorial and a pop-up for the showstopper. Each is skipped if
 * TutorialCollection says it was already seen.
 */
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
        // Clears seen while the mini-prompt tutorial is still unread, so the chatter plays again
        // on the next visit. This checks tutorial even when hasMiniPrompt is off.
        if(TutorialCollection.HasUnread(tutorial)) seen = false;
    }

    public override void EnterZone()
    {
        if (!entered)
        {
            entered = true;
            // Entry counts only once. If the player is in a cutscene, dead or respawning, nothing
            // shows, and the zone may be destroyed without a retry.
            if (!Player.instance.inCutscene && Player.instance.alive &&
                Player.instance.respawning == false)
            {
                StartCoroutine(DisplayTutorialRoutine());
            } 
            else if (destroyOnEnter)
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
                DialogueManager cb = DialogueManager.instance;
                bool chatterPlayed = false;
                yield return cb.RunDialogueRoutine(chatterBeforeTutorial);
                chatterPlayed = true;
                yield return new WaitUntil(() => chatterPlayed);
                // Destroy takes effect at the end of the frame, and no yield follows on this path,
                // so the prompts below still appear.
                if (destroyIfSeenChatter) Destroy(gameObject);
            }

            seen = true; 
            if (!TutorialCollection.SeenTutorial(tutorial))
            {
                GUIManager.instance.HUD.SpawnTutorialSidePrompt(
                    TutorialCollection.GetTutorial(tutorial)
                );
            }
        }

        if (hasShowstopper)
        {
            // When both blocks are enabled, the mini-prompt block has already set seen, so the
            // chatter plays at most once per visit.
            if (HasChatter && !seen)
            {
                DialogueManager cb = DialogueManager.instance;
                bool chatterPlayed = false;
                yield return cb.RunDialogueRoutine(chatterBeforeTutorial);
                chatterPlayed = true;
                
                yield return new WaitUntil(() => chatterPlayed);
                if (destroyIfSeenChatter) Destroy(gameObject);
            }
            
            seen = true;
            if (!TutorialCollection.SeenTutorial(showstopper))
            {
                TutorialPopup.ActivatePopUp(
                    TutorialCollection.GetTutorial(showstopper)
                );
            }
        }

        if (destroyOnEnter) Destroy(gameObject);
        yield break;
    }
    
}
