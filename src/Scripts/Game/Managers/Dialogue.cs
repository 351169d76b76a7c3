/*
 * A start runs a coroutine on the instance registered in Awake. The coroutine marks the dialogue
 * running, records the index with ProgressManager, raises both start events and has
 * DialogueManager run the index. It then waits each frame before calling EndDialogue, which
 * notifies the NPC, the listeners and CutsceneManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Talking: plays a dialogue by its index in the DialogueManager's text box, remembers it as read in the save's speech
/// history, and tells the speaking NPC, the chat bubbles and the listeners when it starts and ends.
/// </summary>
public class Dialogue : MonoBehaviour
{
    public enum DialogueState { Ended, Running }

    public static Dialogue instance;
    /// <summary>
    /// False before any Awake has run, so callers need no null check.
    /// </summary>
    public static bool isActive { get { return instance != null && instance.state == DialogueState.Running; } }
    public static UnityEvent OnDialogueStarted = new UnityEvent();

    public UnityEvent<ProgressData> onDialogueStarted = new UnityEvent<ProgressData>();
    public UnityEvent onDialogueEnded = new UnityEvent();
    public DialogueState state;
    public bool menuOpen;
    public Transform speakingCharacterTransform;
    public NPC speakingNPC;
    public string currentIndex;
    public InkPlayer inkPlayer = new InkPlayer();

    public void Awake()
    {
        instance = this;
    }

    public void StartDialogue(string index)
    {
        EnterDialogueMode(index);
    }

    public void EnterDialogueMode(string index, NPC npc = null)
    {
        StartCoroutine(DialogueCoroutine(npc, index));
    }

    public static IEnumerator DialogueCoroutine(NPC npc, string index)
    {
        instance.state = DialogueState.Running;
        instance.currentIndex = index;
        instance.speakingNPC = npc;
        if (npc != null)
        {
            instance.speakingCharacterTransform = npc.mouthTransform;
            npc.OnDialogueStarted();
        }
        ProgressManager.Instance.SetProgress(index);
        OnDialogueStarted.Invoke();
        instance.onDialogueStarted.Invoke(ProgressManager.data);
        DialogueManager.instance?.RunDialogueIndex(index);
        // Runs until EndDialogue is called elsewhere or DialogueManager stops; with no
        // DialogueManager it ends at once, without yielding.
        while (instance.state == DialogueState.Running && DialogueManager.instance != null && DialogueManager.instance.dialogueIsRunning)
            yield return null;
        instance.EndDialogue();
    }

    public void EndDialogue()
    {
        // The coroutine calls this even after an outside EndDialogue, so the guard keeps teardown
        // from running twice.
        if (state == DialogueState.Ended)
            return;
        state = DialogueState.Ended;
        DialogueManager.instance?.EndCurrentLine();
        // Cleared before the callbacks, so they see no speaker.
        NPC npc = speakingNPC;
        speakingNPC = null;
        speakingCharacterTransform = null;
        if (npc != null)
            npc.OnDialogueEnded();
        onDialogueEnded.Invoke();
        CutsceneManager.Instance.DialogueEnded();
    }
}
