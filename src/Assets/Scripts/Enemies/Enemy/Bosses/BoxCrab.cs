/*
 * A crab enemy that turns its rush hitbox on and off with its aggro state, and bonks itself when
 * its attack lands or when it touches a collider tagged for bonking. The bonk contact counts only
 * while it is at or above the player's height. It never bounces the player.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public partial class BoxCrab : Crab
{
    public AIState rushState;
    public Collider boxHatCollider;
    public Transform bonkSpot;
    public GameObject rushHitbox;
    public ParticleSystem rushFX;
    public ParticleSystem duckies;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
        base.Start();
        // The rush hitbox follows the aggro flag on every aggro state change.
        this.aggroStateChanged += delegate(Enemy enemy)
        {
            if (enemy.aggro)
            {
                this.rushHitbox.SetActive(true);
            }
            if (!enemy.aggro)
            {
                this.rushHitbox.SetActive(false);
            }
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnCollisionEnter(Collision coll)
    {
        // Contacts are ignored while this crab is lower than the player.
        if (base.transform.position.y < Player.instance.transform.position.y)
        {
            return;
        }
        if (coll.collider.gameObject.CompareTag("BoxCrabBonk"))
        {
            this.Bonk();
            return;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnSuccessfulHit(HitEvent e)
    {
        base.OnSuccessfulHit(e);
        this.Bonk();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void BreakAI()
    {
        base.BreakAI();
        // Breaking the AI while rushing also exits the rush state.
        if (this._currentAIState == this.rushState)
        {
            this._currentAIState.ExitState();
        }
    }

    public override bool bouncePlayer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BoxCrab()
    {
    }
}
