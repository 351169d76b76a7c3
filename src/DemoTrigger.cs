using UnityEngine;

public class DemoTrigger : MonoBehaviour
{
    public int[] indices; // The indices of the demo dialogue snippets to play, if this object is for playing dialogue on trigger; appended to list
    public bool played = false;
    
    public void OnTriggerEnter(Collider coll)
    {
        // played latches, so the snippets are queued only once per instance, even if the player
        // enters again.
        if (!played && coll.transform == Player.instance.transform)
        {
            foreach (int i in indices)
            {
                DemoManager.instance.QueueDialogueSnippet(i);
            }

            played = true;
        }
    }
}
