/*
 * When a Player enters the trigger, music mute is set to setMuted, and optionally only this
 * component is destroyed afterwards.
 */
using UnityEngine;

public class MusicMuteTrigger : MonoBehaviour
{
    public bool setMuted;
    public bool destroyAfterUse;

    public void OnTriggerEnter(Collider coll)
    {
        Player pl = coll.GetComponent<Player>();
        if(pl != null)
        {
            AudioManager.musicMuted = setMuted;

            if(destroyAfterUse)
            Destroy(this);
        }
    }
}
