/*
 * Plays the perilous attack sound, attached to the player, once on the first Update.
 */
using UnityEngine;

public class PlayPerilOnEntry : AIStateHelper
{
    public bool played;

    public void Update()
    {
        if(played == false)
        {
            played = true;
            FMODUnity.RuntimeManager.PlayOneShotAttached("event:/perilous_attack", Player.instance.gameObject);
        }
    }
}
