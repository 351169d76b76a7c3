using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticShock : MonoBehaviour
{
    public Entity entity;

    public ParticleSystem staticParticle;


    public Shell shell;
    public int uses;
    public float timeRemaining;

    public void OnEnable()
    {
        staticParticle.Play();
        StartCoroutine(EndRoutine());
    }

    public IEnumerator EndRoutine()
    {
        while(timeRemaining > 0f)
        {
            timeRemaining -= Time.deltaTime;
            yield return null;
        }
        entity.health.ChangeShell(null, absolute: true);
        End();
        
    }

    public void OnDisable()
    {
        staticParticle.Stop();
    }


    public void FixedUpdate()
    {
        foreach(BasicAttackBehaviour b in entity.attacks.basicAttack.branches)
        {
            b.enableThis = false;
        }
        foreach(NeedlesAttackBehaviour n in entity.attacks.ce.branches)
        {
            n.enableNeedles = false;
        }
    }

    public void ProcessEntityHit(HitEvent e)
    {
        if (e.isFromCharacterEntity && e.state == ActionFSM.HIT_STATE.LANDED && e.knockbackForce > 25)
        {
            Shock(e.source, e.target);
        }
    }

    public void Shock(Entity source, Entity target)
    {
        print("SHOCK");
        uses -= 1;

        if (uses<=0)
        {
            End();
        }
    }

    public void End()
    {
        enabled = false;
    }
}
