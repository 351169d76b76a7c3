/*
 * While the player stays in the trigger, lifts it with a force that grows along a curve with the
 * time spent inside, and makes its cloth flutter. Leaving resets the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Updraft : MonoBehaviour
{
    public AnimationCurve forceIncreaseCurve;
    public float maxForce, clothVisualForce, clothRandomVisualForce;
    public float currentForce;
    public float timeInCurrent;
    public List<Collider> colliders;
    public int tick;

    public void OnTriggerStay(Collider other)
    {
        if (other.transform.parent == Player.instance.transform)
        {
            // Runs for each overlapping player collider every physics step, where deltaTime equals
            // the fixed step, so several colliders add time and lift several times.
            timeInCurrent += Time.deltaTime;
            currentForce = maxForce * forceIncreaseCurve.Evaluate(timeInCurrent);
            Player.instance.state.Sync();
            Player.instance.rb.MovePosition(Player.instance.rb.position + currentForce * Vector3.up * Time.fixedDeltaTime);
            if (Player.instance.clothGothic)
            {
                // The ticker is 0 when timeInCurrent is below 0.95 and in the same window every 10
                // seconds. For example, 0.5 gives 0 and a random flutter, while 3 gives 3 and
                // none.
                int ticker = (int)((timeInCurrent + 0.05f) % 10);

                switch (ticker)
                {
                    case 0:
                        Player.instance.clothGothic.randomAcceleration =
                            new Vector3(Random.Range(clothRandomVisualForce * -1, clothRandomVisualForce),
                                clothVisualForce,
                                Random.Range(clothRandomVisualForce * -1, clothRandomVisualForce));
                        break;
                    default:
                        Player.instance.clothGothic.randomAcceleration = Vector3.zero;
                        break;
                }
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Any collider leaving resets the timer, not only the player's.
        timeInCurrent = 0;
    }
}
