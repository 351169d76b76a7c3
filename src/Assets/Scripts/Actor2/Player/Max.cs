using System.Collections;
using UnityEngine;

// The player's character: its animations and its own story lines
public class Max : MonoBehaviour
{
    public AnimPatrick AnimPatrick;
    public string badEndingDialogue = "BadEnding";

    public IEnumerator PlayBadEndingDialogueRoutine()
    {
        return DialogueManager.instance.RunDialogueRoutine(badEndingDialogue);
    }
}
