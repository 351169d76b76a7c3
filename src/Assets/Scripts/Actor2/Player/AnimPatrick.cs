using System.Collections;
using UnityEngine;

public class AnimPatrick : MonoBehaviour
{
    public Animator anim;
    public float pickupTime = 1;

    // Plays the pickup animation of the given claw and waits for it to end
    public IEnumerator PatrickPickupRoutine(string claw)
    {
        anim.SetTrigger(claw);
        yield return new WaitForSeconds(pickupTime);
    }
}
