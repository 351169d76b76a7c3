/*
 * Knocks entities back when they touch the bouncy platform. It builds a hit event scaled by
 * bounceForce and plays optional mono and spatial sounds. Every enabled bumper is kept in one
 * shared static list. The knockback direction comes from directionalKnockbackTransform's forward,
 * or runs radially from the bumper to the entity.
 */
using System;
using FMODUnity;
using TheWaterfleas;
using Dreamteck;
using Dreamteck.Splines;
using NaughtyAttributes;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

public class Bumper : BouncyPlatform
{

    public Transform directionalKnockbackTransform;
    public bool useRadialKnockback;
    /// <summary>
    /// Shared by all bumpers: OnEnable adds each one once and OnDisable removes it, so the list
    /// holds only enabled bumpers.
    /// </summary>
    public static List<Bumper> allBumpers = new List<Bumper>();
    public string monoSFX;
    public string spatialSFX;

    public void OnEnable() {
        if ( allBumpers == null ) {
            allBumpers = new List<Bumper>();
        }

        if ( !allBumpers.Contains( this ) ) {
            allBumpers.Add( this );
        }
    }

    public void OnDisable() {
        if ( allBumpers != null ) {
            allBumpers.Remove( this );
        }
    }

    /// <summary>
    ///     When this triggers, bounce the character.
    /// </summary>
    public override void BounceCharacter( Entity entity ) {
        // Null entities and invincible ones get no bump.
        if ( entity != null ) {
            if ( !entity.isInvincible ) {
                Bump( entity );
            }
        }
    }

    public Vector3 GetNormal(Entity e) {
        // The directional transform is used only when it is set and radial knockback is off;
        // otherwise the vector points from the bumper's position to the entity's.
        if ( directionalKnockbackTransform != null && !useRadialKnockback ) {
            return directionalKnockbackTransform.forward;
        } else {
            if ( e.transform ) {
                return e.transform.position - transform.position;
            } else {
                return e.transform.position - transform.position;
            }
        }
    }

    public void Bump( Entity e ) {

        var hitEvent = new HitEvent( e, transform.position, GetNormal( e ).normalized * bounceForce, 0 );
        // With radial knockback, the event's knockbackDirection is cleared to zero after the event
        // is built.
        if ( useRadialKnockback ) {
            hitEvent.knockbackDirection = Vector3.zero;
        }
        e.ProcessHitEvent( hitEvent );

        // Each sound plays only when its event name is neither null nor empty, and it is labelled
        // mono or spatial.
        if ( monoSFX != "" && monoSFX != null ) {
            AudioManager.PlayOneShotSource( monoSFX, gameObject ).setParameterByNameWithLabel( "type", "mono" );
        }
        if ( spatialSFX != "" && spatialSFX != null ) {
            AudioManager.PlayOneShotSource( spatialSFX, gameObject ).setParameterByNameWithLabel( "type", "spatial" );
        }
    }
    public BumperPad pad;

    // Bumps the entity that t belongs to, with that share of the bounce force
    public void Bump( Transform t, float forceScale ) {
        // Example: forceScale 0.5 with bounceForce 20 gives a knockback of 10 along the normal.
        Entity e = t.GetComponentInParent<Entity>();
        e.ProcessHitEvent( new HitEvent( e, transform.position, GetNormal( e ).normalized * bounceForce * forceScale, 0 ) );
    }

    [Button]
    public void TestSpatial()
    {
        AudioManager.PlayOneShotSource( spatialSFX, gameObject ).setParameterByNameWithLabel( "type", "spatial" );
    }
}
