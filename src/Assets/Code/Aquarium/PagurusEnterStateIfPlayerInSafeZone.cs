using UnityEngine;

public class PagurusEnterStateIfPlayerInSafeZone : AIStateHelper
{
    public AIState previousState;

    public void Update()
    {
        if(controller.playerController.inMeleeSafeZone && previousState.aiEnabled == false)
        {
            otherState.EnterState();
        }
        else if(controller.playerController.inMeleeSafeZone == false && otherState.aiEnabled == true)
        {
            previousState.EnterState();
        }
    }
}
