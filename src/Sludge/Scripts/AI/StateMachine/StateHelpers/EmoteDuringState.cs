/*
 * Fires the emote trigger at random intervals drawn from timeToWaitMinMax, drawing a new interval
 * after each emote.
 */
using UnityEngine;

public class EmoteDuringState : AIStateHelper
{
    public Vector2 timeToWaitMinMax;
    public float timer;
    public float timeToWait;
    public string emoteTrigger;

    public void Awake()
    {
        ResetTimer();
    }

    public void Update()
    {
        // The comparison is strict, so a drawn wait of 0 fires on the second frame, once timer has
        // advanced.
        if (timer > timeToWait)
        {
            Emote();
            ResetTimer();
        }

        timer += Time.deltaTime;
    }

    public void Emote()
    {
        state.enemy.animationEvents.Trigger(emoteTrigger);
    }

    public void ResetTimer()
    {
        timeToWait = Random.Range(timeToWaitMinMax.x, timeToWaitMinMax.y);
        timer = 0;
    }
}
