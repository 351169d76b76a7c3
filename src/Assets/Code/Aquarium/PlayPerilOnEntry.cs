using UnityEngine;

public class PlayPerilOnEntry : AIStateHelper
{
    public bool played;

    public void Update()
    {
        if(played == false)
        {
            played = true;
            controller.playerController.playerAudio.PlayOneShot("event:/perilous_attack", gameObject);
        }
    }
}
