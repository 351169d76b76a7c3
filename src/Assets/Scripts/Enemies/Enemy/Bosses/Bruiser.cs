/*
 * A crab enemy that, while on the ground, turns its head and body toward the player. In the attack
 * and charge states it turns smoothly; in any other state it snaps. It keeps a puddle spawn point
 * 1.5 units in front of where it faces and drops a gunk puddle there each time it plays a block
 * effect.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Bruiser : Crab
{
    public GameObject gunkPuddle;
    public Transform gunkPuddleSpawnPoint;
    public float lerpSpeed;
    public bool useRotation = true;
    public Transform headAndBody;
    public AIState attackState, chargeState;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        if (base.onGround && this.useRotation)
        {
            // Turning stops while there is no player or the player is dead.
            // CalculateLookAtPointRotation relies on this check for its non-null player.
            Player instance = Player.instance;
            if (instance == null || instance.dead)
            {
                return;
            }
            if (this._currentAIState == this.attackState || this._currentAIState == this.chargeState)
            {
                // Only the horizontal direction is used, so the body yaws toward the player
                // without pitching.
                Vector3 normalized = new Vector3(instance.transform.position.x - base.transform.position.x, 0f, instance.transform.position.z - base.transform.position.z).normalized;
                Quaternion rotation = Quaternion.FromToRotation(new Vector3(this.headAndBody.forward.x, 0f, this.headAndBody.forward.z).normalized, normalized.normalized);
                Quaternion rotation2 = rotation * this.headAndBody.rotation;
                // The blend factor scales with the frame time: with lerpSpeed 5 and a 0.02 s step,
                // the body covers 10% of the remaining angle each step.
                this.headAndBody.rotation = Quaternion.Lerp(this.headAndBody.rotation, rotation2, this.lerpSpeed * Time.deltaTime);
                Vector3 position = base.transform.position + (this.headAndBody.rotation * Vector3.forward).normalized * 1.5f;
                this.gunkPuddleSpawnPoint.transform.position = position;
                return;
            }
            this.headAndBody.rotation = this.CalculateLookAtPointRotation();
            Vector3 position2 = base.transform.position + (this.headAndBody.rotation * Vector3.forward).normalized * 1.5f;
            this.gunkPuddleSpawnPoint.transform.position = position2;
        }
    }

    public Quaternion CalculateLookAtPointRotation()
    {
        Vector3 toPlayer = (Player.instance.transform.position - transform.position)._YToZero();
        // When _YToZero yields a zero vector, the current rotation is kept, because LookRotation
        // needs a non-zero direction.
        return toPlayer == Vector3.zero ? headAndBody.rotation : Quaternion.LookRotation(toPlayer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void PlayBlockEffect(HitEvent e)
    {
        base.PlayBlockEffect(e);
        this.SpawnGunkPuddle();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnGunkPuddle()
    {
        // Spawns at the point PhysicsUpdate last placed, not at the body's current front.
        Object.Instantiate(this.gunkPuddle, this.gunkPuddleSpawnPoint.transform.position, Quaternion.identity);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Bruiser()
    {
    }
}
