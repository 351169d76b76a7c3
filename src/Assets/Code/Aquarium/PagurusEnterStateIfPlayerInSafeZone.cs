/*
 * Each frame, enters the helper's state while the player is in the melee safe zone, and re-enters
 * previousState once they leave.
 */
using UnityEngine;

public class PagurusEnterStateIfPlayerInSafeZone : AIStateHelper
{
    public AIState previousState;

    public void Update()
    {
        if(Player.instance.inMeleeSafeZone && previousState.IsActiveState() == false)
        {
            state.EnterState();
        }
        else if(Player.instance.inMeleeSafeZone == false && state.IsActiveState() == true)
        {
            previousState.EnterState();
        }
    }
}
