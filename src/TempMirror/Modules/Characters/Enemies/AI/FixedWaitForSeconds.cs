using UnityEngine;

// Waits the given seconds of physics time (Time.fixedTime).
public class FixedWaitForSeconds : CustomYieldInstruction
{
    public float endTime;

    public FixedWaitForSeconds(float seconds)
    {
        endTime = Time.fixedTime + seconds;
    }

    public override bool keepWaiting { get { return Time.fixedTime < endTime; } }
}
