/*
 * While the player's own transform is inside this trigger, its text is shown as a dialogue message
 * under a demo heading; leaving hides all queued messages.
 */
using UnityEngine;

public class DemoPrompt : MonoBehaviour
{
    [TextArea]
    public string text;
    
    public void OnTriggerEnter(Collider coll)
    {
        if (coll.transform == Player.instance.transform)
        {
            DialogueBox.AddConcurrentDialogueMessage("Demo:\n\n" + text);
        }
    }

    public void OnTriggerExit(Collider coll)
    {
        if (coll.transform == Player.instance.transform)
        {
            DialogueBox.ForceQueueHideAll();
        }
    }
}
