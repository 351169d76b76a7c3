using UnityEngine;

// Real-time banter: shows its dialogue in the text box while the player keeps control.
public class BanterTrigger : MonoBehaviour
{
    public string dialogueIndex;

    public void Activate()
    {
        if (!enabled)
            return;
        DialogueManager.instance.RunDialogueIndex(dialogueIndex);
        ProgressManager.Instance.SetProgress(dialogueIndex);
    }
}
