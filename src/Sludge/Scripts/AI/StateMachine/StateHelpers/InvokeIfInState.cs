/*
 * After timeToWait seconds of updates, fires the named animation trigger once, on the first frame
 * the watched state is active.
 */
using UnityEngine;

public class InvokeIfInState : AIStateHelper
{
    public float timeToWait;
    public string methodToInvoke;

    public float t;
    public bool ran;

    public void Update()
    {
        if (state == null)
            return;

        if (t > timeToWait)
        {
            // ran latches, so the trigger fires at most once per component lifetime.
            if (ran)
                return;
            
            if (state.enemy.activeAIState == state)
            {
                ran = true;
                state.enemy.animationEvents.Trigger(methodToInvoke);
            }
        }

        t += Time.deltaTime;
    }
}
