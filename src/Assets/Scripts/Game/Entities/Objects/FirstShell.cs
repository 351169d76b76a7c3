/*
 * Reacts once to the player equipping the Shell on this same object. Unless skipDialogue is set,
 * it raises the reached-first-shell event, has the speaking buddy's dialogue cleared after the
 * shell's announce time, and then disables itself. Subscription happens in OnEnable and removal in
 * OnDisable, so disabling the component is also what stops further equip callbacks.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class FirstShell : MonoBehaviour
{
    [HideInInspector]
    public Shell shell;

    public CutsceneTrigger cutsceneTrigger;
    public CutsceneContent cutsceneContent;

    public bool skipDialogue = false;
    /// <summary>
    /// Static, so one flag is shared by every FirstShell instance; ResetCutscene, called in each
    /// OnEnable, clears it.
    /// </summary>
    public static bool playedCutscene;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        shell = GetComponent<Shell>();
        EventManager.instance.OnShellEquipped += TestShellEquipped;
        ResetCutscene();
        if (cutsceneTrigger != null) cutsceneTrigger.gameObject.SetActive(true);

        if (playedCutscene && cutsceneTrigger != null)
        {
            cutsceneTrigger.DestroyCutsceneTrigger();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        EventManager.instance.OnShellEquipped -= TestShellEquipped;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetCutscene()
    {
        playedCutscene = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestShellEquipped(Shell s)
    {
        if (reachedFirstShellCutscene)
        {
            this.enabled = false;
            return;
        }

        // Equip events for any other shell are ignored. With skipDialogue set, even this shell's
        // equip leaves the component enabled and listening.
        if (s == shell && !skipDialogue)
        {
            EventManager.instance.TriggerReachedFirstShell();

            if (SpeechBubbleManager.instance.speakingBuddy != null)
            {
                StartCoroutine(SpeechBubbleManager.instance.speakingBuddy.ClearDialogueRoutine(shell.announceTime));
            }

            // Unsub this so we don't trigger cutscene every time we pick the shell up
            this.enabled = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayBlockTutorial()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayShellSpellTutorial()
    {
    }
}
