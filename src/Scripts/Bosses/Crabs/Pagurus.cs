/*
 * Pagurus is a crab boss whose hidden flag blocks damage and spearing, and whose colliders and
 * grab-point hurtbox are switched together by Reveal and Hide. Focus, damage and spearing are also
 * refused during the intro cutscene or a glory kill. When aggro turns on while hidden, it spins
 * one full turn. A grab also puts the player into the grabbed state.
 */
using System;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using static AIState;
using Random = UnityEngine.Random;

public class Pagurus : Crab
{
    [BoxGroup("Pagurus")]
    public bool skipIntro;
    [BoxGroup("Pagurus")]
    public AIState standaloneStartingState;

    public bool bossMusicPlayed = false;

    public static Pagurus instance;

    // The move Pagurus is making across the ocean while it runs; none while it waits to be placed
    public Coroutine joeMove;

    public bool hidden;

    public float executeHPThreshold;

    // The point the player holds on by; its hurtbox is off while Pagurus hides
    public Transform grabPoint;

    public override bool canBeFocused
    {
        get { return !BossFightManager.instance.introCutsceneGoing && !Player.gloryKill; }
    }

    public override bool canBeDamaged
    {
        get { return !BossFightManager.instance.introCutsceneGoing && !Player.gloryKill && !hidden; }
    }

    public override bool currentlySpearable
    {
        get { return !BossFightManager.instance.introCutsceneGoing && !Player.gloryKill && !hidden; }
    }

    public override bool canBeGrabbed
    {
        // Grabbable at or below a third of starting health; with a starting health of 300, that
        // means 99 or less.
        get { return health <= (startingHealth * 0.33f); }
    }

    public override Entity.TEAM team
    {
        get { return base.team; }
    }

    public override void Awake()
    {
        base.Awake();
        // A single static reference, overwritten by each Pagurus that wakes.
        instance = this;

        


        // Starting hidden means colliders and grab hurtbox begin off, matching Hide.
        if (hidden)
        {
            DisableEntityColliders();
            grabPoint.GetComponent<Hurtbox>()?.hurtboxActive = !hidden;
        }
    }

    public override void DropAggro()
    {
        if (aggro)
        {
            // Only leaves to idle when it was aggro, so repeat calls cause no transition.
            TransitionStates(activeAIState, p_idleState);
        }

        aggro = false;
    }

    public void Reveal(Vector3 position)
    {
        // If not aggro yet, this call only triggers aggro and stays hidden; a later call reveals
        // it.
        if (!aggro)
        {
            TriggerAggro();
            return;
        }

        EnableEntityColliders();
        hidden = false;
        grabPoint.GetComponent<Hurtbox>()?.hurtboxActive = !hidden;


    }

    public void Hide()
    {
        DisableEntityColliders();
        hidden = true;

        grabPoint.GetComponent<Hurtbox>()?.hurtboxActive = !hidden;
    }

    public override bool aggro
    {
        get => base.aggro;
        set
        {
            // s is true only when aggro actually changes, so the spin runs once per switch to
            // true.
            bool s = base.aggro != value;

            base.aggro = value;

            if (hidden && value != false && s)
            {
                float startAngle = Vector3.SignedAngle(transform.right, Vector3.forward, Vector3.up);


                LeanTween.value(0, 1, 0.5f).setOnUpdate(
                    
                    (float f) => {

                        // Lerping from the start angle to start+360 over 0.5 s turns it once
                        // around the up axis; at f=0.5 it is half turned.
                        transform.rotation = Quaternion.AngleAxis(Mathf.LerpAngle(startAngle, startAngle + 360, f), Vector3.up);

                    }
                );
            }
        }
    }

    public override void GrabEntity(Entity e, Transform grabTransform, Transform grabCameraTransform = null)
    {
        base.GrabEntity(e, grabTransform, grabCameraTransform);

        // The player is grabbed with the same transforms the base grab used.
        Player.instance.GetGrabbed(grabTransform, grabCameraTransform);
    }
}
