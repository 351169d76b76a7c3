/*
 * A timed effect placed on an entity for a shell tech. Enabling it plays particles and starts
 * counting down timeRemaining. When the time runs out, the entity, cast to Player, loses its shell
 * and the effect disables. While enabled, every physics step turns off the entity's hitboxes. A
 * valid Character hit with knockback above 25 uses up one charge, and the effect ends when uses
 * reaches zero.
 */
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
    public TechHolder.ShellTech tech;

    // Put on the target (the player's model) for the given shell tech
    public void Init(Transform target, TechHolder.ShellTech shellTech)
    {
        transform.SetParent(target, false);
        // The Entity is searched for from the target upward, so the player model may sit below the
        // entity's object.
        entity = target.GetComponentInParent<Entity>();
        tech = shellTech;
    }

    public void OnEnable()
    {
        staticParticle.Play();
        StartCoroutine(EndRoutine());
    }

    /// <summary>
    /// When the countdown ends, the entity is cast to Player, so any other entity type throws here.
    /// </summary>
    public IEnumerator EndRoutine()
    {
        while(timeRemaining > 0f)
        {
            timeRemaining -= Time.deltaTime;
            yield return null;
        }
        ((Player)entity).TakeShell(null);
        End();
        
    }

    public void OnDisable()
    {
        staticParticle.Stop();
    }


    public void FixedUpdate()
    {
        foreach(StaticHitbox b in entity.hitboxes)
        {
            // Both the entity's own hitbox list and every Hitbox found in its children are
            // switched off again each physics step.
            b.hitboxEnabled = false;
        }
        foreach(Hitbox n in entity.GetComponentsInChildren<Hitbox>())
        {
            n.hitboxEnabled = false;
        }
    }

    public void ProcessEntityHit(HitEvent e)
    {
        if (e.source is Character && e.hitValid && e.knockback.magnitude > 25)
        {
            Shock(e.source, e.target);
        }
    }

    public void Shock(Entity source, Entity target)
    {
        print("SHOCK");
        // For example, with uses 1 the first qualifying shock brings it to 0 and ends the effect.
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
