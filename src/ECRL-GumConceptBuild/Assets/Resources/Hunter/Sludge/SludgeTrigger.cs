/*
 * Liquid collider that tints an entering player with the sludge color for its depth and, when
 * willRemoveFromPlayer is set, starts at most one coroutine per trigger. That coroutine damages
 * the player every 0.05 seconds while they stay sludged below the trigger's height, and is stopped
 * when the trigger is destroyed.
 */
using System.Collections;
using UnityEngine;

public class SludgeTrigger : MonoBehaviour, ILiquidCollider
{
    public Sludge effect;
    public Sludge.SLUDGEDEPTH depth;
    public float gunkPerSecond;
    public bool willRemoveFromPlayer;
    public Coroutine activeCoroutine;

    public IEnumerator RemoveFromPlayerCo()
    {
        yield return null;
        float pendingGunk = 0f;
        while (gameObject)
        {
            Player player = Player.instance;
            if (!player.transform.hasChanged && player.transform.position.y < transform.position.y && player.statusEffects.sludged)
            {
                player.SetSludgeColor(effect.depthColors[(int)depth]);
                // Damage accrues in fractions: at 30 gunk per second each tick adds 1.5, dealing 1
                // and carrying 0.5, then 2 on the next tick.
                pendingGunk += gunkPerSecond * .05f;
                int gunkDamage = (int)pendingGunk;
                pendingGunk -= gunkDamage;
                player.TakeDamage(gunkDamage);
            }
            yield return new WaitForSeconds(.05f);
        }
    }

    public void OnEntityEnter(Entity e)
    {
        
        if (e.isPlayer == true)
        {
            e.SetSludgeColor(effect.depthColors[(int)depth]);

            if (willRemoveFromPlayer == true && activeCoroutine == null)
            {
                activeCoroutine = StartCoroutine(RemoveFromPlayerCo());
            }
        }
    }

    public void OnEntityExit(Entity e) 
    {
    }

    public void OnDestroy()
    {
        
        if(activeCoroutine != null)
            StopCoroutine(activeCoroutine);
    }

}
