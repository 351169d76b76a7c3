/*
 * Moves the object back and forth along its forward axis forever: it translates at moveSpeed for
 * moveTime seconds, pauses waitTime, turns 180 degrees and repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuickPath : MonoBehaviour
{
    public float moveSpeed;
    public float moveTime;
    public float waitTime;
    
    public void Start()
    {
        StartCoroutine(MoveRoutine());
    }

    public IEnumerator MoveRoutine()
    {
        // moveTime is counted down in place, so its first value is kept here to refill it for each
        // lap.
        float startMoveTime = moveTime;
        while (true)
        {
            while (moveTime > 0)
            {
                transform.Translate(Vector3.forward * (Time.deltaTime * moveSpeed));
                moveTime -= Time.deltaTime;
                yield return null;
            }

            yield return new WaitForSeconds(waitTime);
            transform.Rotate(transform.up, 180);
            moveTime = startMoveTime;
        }
    }
    
}
