/*
 * A trap that fights for the entity in _aiState.target, which supplies both its sourceEntity and
 * its team. Activate starts Lifetime, which waits until lifetime seconds pass or ended is set,
 * then despawns the trap unless it holds an enemy. When HitSomething reports a living enemy whose
 * attack value is below maxAttackValue, BobbitGrabRoutine grabs it, holds it for GetTrapTime
 * seconds, executes it and calls End. While an entity is held, onPostUpdate runs after each late
 * update and pins it to grabTransform.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class BobbitTrap : Character, ISpawned
{
    // Whoever set the trap: the trap fights for it
    [System.Serializable] public class AIData { public Entity target; }
    /// <summary>
    /// Must hold a non-null target whenever team is read, since team dereferences it directly;
    /// BobbitTrapProjectile copies its owner in here before calling Activate.
    /// </summary>
    [HideInInspector] public AIData _aiState = new AIData();

    public override Entity sourceEntity => _aiState.target;

    public override Entity.TEAM team => _aiState.target.team;
    
    /// <summary>
    /// Set when a grab starts, so an expiring Lifetime leaves despawning to the grab routine's End.
    /// </summary>
    [HideInInspector] public bool grabbedEnemy;

    [BoxGroup("Bobbit Trap")] public Transform grabTransform;
    [BoxGroup("Bobbit Trap")] public float lifetime;
    /// <summary>
    /// Indexed by GetTrapTime with the enemy's attack value plus one; an attack value that matches
    /// no index uses entry 0.
    /// </summary>
    [BoxGroup("Bobbit Trap")] public float[] trapTime;
    [BoxGroup("Bobbit Trap")] public float levelThreeExtraTime;
    /// <summary>
    /// Strict upper bound: with 3, enemies of attack value 2 are grabbed and those of value 3 are
    /// not.
    /// </summary>
    [BoxGroup("Bobbit Trap")] public int maxAttackValue;

    // Raised after each update with the entity the trap holds
    public UnityEvent<Entity> onPostUpdate = new UnityEvent<Entity>();

    /// <summary>
    /// Set by InstantDestroy or End; Lifetime's wait loop checks it each frame and stops early.
    /// </summary>
    public bool ended;

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Runs the base late update first, and invokes listeners only while something is held.
    /// </summary>
    public override void UpdateEntityLate()
    {
        base.UpdateEntityLate();
        if (grabbedEntity != null)
            onPostUpdate.Invoke(grabbedEntity);
    }

    public void Despawn()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Does not destroy anything itself: Lifetime sees the flag on its next frame and despawns the
    /// trap unless an enemy is held.
    /// </summary>
    public void InstantDestroy()
    {
        ended = true;
    }

    public void Activate()
    {
        StartCoroutine(Lifetime());
    }

    /// <summary>
    /// Counts time with timeSinceLevelLoad and checks once per frame; if an enemy was grabbed in
    /// the meantime, the despawn is left to BobbitGrabRoutine.
    /// </summary>
    public IEnumerator Lifetime()
    {
        float startTime = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad - startTime <= lifetime && !ended)
        {
            yield return null;
        }

        if (!grabbedEnemy)
            Despawn();
    }

    public void HitSomething(HitEvent e)
    {
        // Each qualifying hit starts its own grab routine with the trap time chosen for that
        // enemy.
        if (e.target is Enemy enemy && enemy.dead == false && enemy.GetAttackValue() < maxAttackValue)
        {
            StartCoroutine(BobbitGrabRoutine(GetTrapTime(enemy), enemy));
        }
    }

    public float GetTrapTime(Enemy enemy)
    {
        // Worked case: with an attack value of 1 the loop matches i = 1, so killsModifier becomes
        // 2 and trapTime[2] is used.
        int killsModifier = 0;
        for (int i = 0; i < trapTime.Length; i++)
        {
            if (enemy.GetAttackValue() == i)
            {
                killsModifier = i + 1;
            }
        }

        // Scaled enemies get levelThreeExtraTime on top: trapTime[2] = 3 with an extra of 1.5
        // gives 4.5 seconds.
        if (enemy.enemyScaler != null)
        {
            return trapTime[killsModifier] + levelThreeExtraTime;
        }
        else
        {
            return trapTime[killsModifier];
        }
    }

    /// <summary>
    /// Copies position and rotation once per call, so it has to run every frame to keep the target
    /// pinned; onPostUpdate does that.
    /// </summary>
    public void SyncTransformWithGrabTransform(Entity target)
    {
        Transform targetTransform = target.transform;
        targetTransform.position = grabTransform.position;
        targetTransform.rotation = grabTransform.rotation;
    }

    /// <summary>
    /// Needs e to be an Enemy because of the cast. After the base grab, it sends the enemy a
    /// zero-damage NONE hit sourced from the trap. Removing the listener before adding it keeps a
    /// single registration if GrabEntity runs more than once.
    /// </summary>
    public override void GrabEntity(Entity e, Transform grabTransform, Transform grabCameraTransform = null)
    {
        base.GrabEntity(e, grabTransform, grabCameraTransform);
        ((Enemy)e).ProcessHitEvent(new HitEvent
        {
            damageType = HitEvent.DAMAGETYPE.NONE,
            damage = 0,
            source = this,
            target = e,
            contactPoint = e.transform.position,
            afflictionDamage = 0
        });
        
        //make sure that our grab transform is syncing, because the enemy's grabbed flag doesn't go true until after OnGrab has returned
        onPostUpdate.RemoveListener(SyncTransformWithGrabTransform);
        onPostUpdate.AddListener(SyncTransformWithGrabTransform);
    }

    /// <summary>
    /// Executes on behalf of the trap's owner at the trap's position, and does nothing when nothing
    /// is held.
    /// </summary>
    public void ExecuteGrabbedEntity()
    {
        if (grabbedEntity != null)
        {
            ((Enemy)grabbedEntity).ExecuteAttempt(sourceEntity, transform.position);
        }
    }

    /// <summary>
    /// Raises the enemy's invincibleTime to 99 for the hold and saves the old value for restoring.
    /// The wait ends early if the owner reference becomes null, and in that case no execution
    /// happens before End.
    /// </summary>
    public IEnumerator BobbitGrabRoutine(float time, Enemy e)
    {
        bool grabbedE = false;
        float prevInvincibility = e.invincibleTime;
        e.invincibleTime = 99f;
        GrabEntity(e, grabTransform);
        grabbedEnemy = true;
        float startTime = Time.timeSinceLevelLoad;
        while (_aiState.target != null && Time.timeSinceLevelLoad - startTime < time)
        {
            yield return null;
        }

        if (_aiState.target != null)
        {
            ExecuteGrabbedEntity();
        }

        // Restored before End, which executes anything still held and destroys the trap.
        e.invincibleTime = prevInvincibility;

        End();
    }

    /// <summary>
    /// Setting ended first makes a still-running Lifetime stop waiting; then anything held is
    /// executed and the trap's object is destroyed.
    /// </summary>
    public void End()
    {
        ended = true;
        if (grabbedEntity != null)
            ExecuteGrabbedEntity();
        Despawn();
    }
}
