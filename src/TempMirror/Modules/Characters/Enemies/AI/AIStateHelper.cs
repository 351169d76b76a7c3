using UnityEngine;

public class AIStateTimeout : AIStateHelper
{
    // basically a timer/timeout that will trigger a state transition after enough time - unless it is canceled by being refreshed, etc
    public float timeoutTime;
    public AIState timeoutState;

    public void Update()
    {
        // Once the state is no longer active, only this component is removed. A timeout removes
        // the whole GameObject.
        if (enemy.activeAIState != state)
        {
            GameObject.Destroy(this);
            return;
        }
        if (Time.time - timeEnteredState >= timeoutTime)
        {
            // Running coroutines stop before the state is forced out toward timeoutState.
            StopAllCoroutines();
            state.OverrideNextState(timeoutState);
            state.ExitState();
            Destroy(gameObject);
        }
    }
}
