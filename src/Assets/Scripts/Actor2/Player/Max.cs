using System.Collections;
using UnityEngine;

// the player's character: its animations and its own story lines
public class Max : MonoBehaviour
{
    public AnimPatrick AnimPatrick;
    public string badEndingDialogue = "BadEnding";

    public IEnumerator PlayBadEndingDialogueRoutine() => DialogueManager.instance.RunDialogueRoutine(badEndingDialogue);
}
