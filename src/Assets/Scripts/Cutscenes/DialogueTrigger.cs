using UnityEngine;

// Starts its dialogue (chatter) when a trigger asks.
public class DialogueTrigger : MonoBehaviour
{
    public string dialogueIndex;

    public void StartDialogue()
    {
        Dialogue.instance.StartDialogue(dialogueIndex);
    }
}
