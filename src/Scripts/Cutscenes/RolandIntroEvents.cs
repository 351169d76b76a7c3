/*
 * AggroRoland clears Roland's aggro, blocks it, and raises the boss fog wall if a Boss component
 * exists. The routine then speeds up the animator, targets the player, roars, and sets aggro about
 * 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RolandIntroEvents : MonoBehaviour
{
    public Enemy roland;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AggroRoland()
    {
        roland.RemoveAggro();
        roland.preventAggro = true;
        Boss rolandBoss = roland.GetComponent<Boss>();
        if (rolandBoss != null)
        {
            rolandBoss.ActivateFogWall();
        }
        StartCoroutine(AggroRolandRoutine(roland));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator AggroRolandRoutine(Enemy roland)
    {
        yield return new WaitForSeconds(0.1f);

        // The 3.5x animation speed lasts 0.4 seconds; all waits here use scaled time.
        roland.animator.speed = 3.5f;
        roland.preventAggro = false;
        roland.newTarget = Player.instance;

        yield return new WaitForSeconds(0.4f);
        AudioManager.PlayOneShot("RolandRoar", roland.gameObject);
        roland.animator.speed = 1f;

        yield return new WaitForSeconds(1f);
        // Timeline: at 0.1 s aggro is unblocked and the target set, at 0.5 s Roland roars, and at
        // 1.5 s aggro is set.
        roland.aggro = true;
    }
}
