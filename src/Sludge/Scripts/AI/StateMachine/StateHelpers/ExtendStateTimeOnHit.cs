using UnityEngine;

// Each hit taken pushes its state's timers (e.g. AIStateTimeout) back by extraTime
public class ExtendStateTimeOnHit : AIStateHelper
{
    public float extraTime = 1f;

    public void Extend()
    {
        state.timeEnteredState += extraTime;
    }
}
