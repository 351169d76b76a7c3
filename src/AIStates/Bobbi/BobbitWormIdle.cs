using System.Collections;
using UnityEngine;

// The bobbit worm waits in its burrow facing its prey; a grabbed player can only try to escape from here
public class BobbitWormIdle : AIState
{
    public float waitTime = 1f;

    public override IEnumerator UpdateStateRoutine()
    {
        BobbitWorm worm = (BobbitWorm)enemy;
        for (float t = 0f; t < waitTime; t += Time.deltaTime)
        {
            worm.LookAtPlayer();
            yield return null;
        }
    }
}
