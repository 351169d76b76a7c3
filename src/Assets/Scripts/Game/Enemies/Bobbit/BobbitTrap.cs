using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class BobbitTrap : Character, ISpawned
{
    public override Entity sourceEntity => _aiState.target;

    public override Entity.TEAM team => _aiState.target.team;
    
    [HideInInspector] public bool grabbedEnemy;

    [BoxGroup("Bobbit Trap")] public Transform grabTransform;
    [BoxGroup("Bobbit Trap")] public float lifetime;
    [BoxGroup("Bobbit Trap")] public float[] trapTime;
    [BoxGroup("Bobbit Trap")] public float levelThreeExtraTime;

    public bool ended;

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public void InstantDestroy()
    {
        ended = true;
    }

    public void Activate()
    {
        StartCoroutine(Lifetime());
    }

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
        if (e.entityComponent is Enemy enemy && enemy.executed == false && enemy.GetAttackValue() < maxAttackValue)
        {
            StartCoroutine(BobbitGrabRoutine(GetTrapTime(enemy), enemy));
        }
    }

    public float GetTrapTime(Enemy enemy)
    {
        int killsModifier = 0;
        for (int i = 0; i < trapTime.Length; i++)
        {
            if (enemy.GetAttackValue() == i)
            {
                killsModifier = i + 1;
            }
        }

        if (enemy.upgradeData != null)
        {
            return trapTime[killsModifier] + levelThreeExtraTime;
        }
        else
        {
            return trapTime[killsModifier];
        }
    }

    public void SyncTransformWithGrabTransform(Entity target)
    {
        Transform targetTransform = target.transform;
        targetTransform.position = grabTransform.position;
        targetTransform.rotation = grabTransform.rotation;
    }

    public override void GrabEntity(Entity e, Transform grabTransform, Transform grabCameraTransform = null)
    {
        base.GrabEntity(e, grabTransform, grabCameraTransform);
        ((Enemy)e).GetHit(new HitEvent
        {
            damageType = DamageType.Generic,
            damage = 0,
            source = this,
            target = e,
            hitPos = e.transform.position,
            causedFear = 0
        });
        
        //make sure that our grab transform is syncing, because the enemy's grabbed flag doesn't go true until after OnGrab has returned
        onPostUpdate.RemoveListener(SyncTransformWithGrabTransform);
        onPostUpdate.AddListener(SyncTransformWithGrabTransform);
    }

    public void ExecuteGrabbedEntity()
    {
        if (grabbedEntity != null)
        {
            ((Enemy)grabbedEntity).ExecuteAttempt(sourceEntity, transform.position);
        }
    }

    public IEnumerator BobbitGrabRoutine(float time, Enemy e)
    {
        bool grabbedE = false;
        float prevInvincibility = e.invincibility;
        e.invincibility = 99f;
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

        e.invincibility = prevInvincibility;

        End();
    }

    public void End()
    {
        ended = true;
        if (grabbedEntity != null)
            ExecuteGrabbedEntity();
        Despawn();
    }
}
