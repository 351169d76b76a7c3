/*
 * Inspector button that starts the dialogue named by dialogueIndex through the shared Dialogue
 * instance.
 */
using UnityEngine;
using NaughtyAttributes;

public class DebugDialogue : MonoBehaviour
{
    public string dialogueIndex;

    [Button("Play Dialogue", EButtonEnableMode.Always)]
    public void PlayDialogue()
    {
        Dialogue.instance.StartDialogue(dialogueIndex);
    }
}
