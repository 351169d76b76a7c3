/*
 * A grounded wizard that attacks with a spike and a bite. Animation event 0 turns off both block
 * hitboxes for 1.25 seconds. The attack routine waits 0.2 seconds, plays the spike effect and
 * opens the attack hitbox for half a second. The bite routine briefly opens the block hitboxes,
 * plays a bite sound and swings the attack hitbox.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CavityWizard : GroundedWizard
{
    public float biteVelocity;
    public float biteTime;
    public float biteRotationSpeed;
    public float biteAngle;
    public float preBiteTime;
    public Hitbox attackHitbox1, blockLeft, blockRight;
    public Transform spikeEnd;
    public Vector3 lookAtRotation;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AnimationTrigger(int index)
    {
        base.AnimationTrigger(index);
        if (index == 0)
        {
            this.blockRight.DisableEntity(1.25f);
            this.blockLeft.DisableEntity(1.25f);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LookAtPlayer()
    {
        Vector3 eulerAngles = Quaternion.LookRotation((Player.instance.transform.position - base.transform.position).normalized).eulerAngles;
        // The pitch is offset by -90 degrees and the yaw comes from this object's own facing, not
        // the aim direction; the result is only stored.
        this.lookAtRotation = new Vector3(eulerAngles.x - 90f, base.transform.eulerAngles.y, eulerAngles.z);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerator AttackRoutine()
    {
        yield return new WaitForSeconds(0.2f);
        this.spikeEnd.GetComponent<ParticleSystem>().Play();
        this.StartCoroutine(this.attackHitbox1.ActiveHitbox(0.5f, false));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator BiteRoutine()
    {
        float blockDuration = 0f;
        Vector3 swingDirection = Vector3.zero;
        // A zero duration makes these calls open the block hitboxes for zero seconds.
        this.StartCoroutine(this.blockLeft.ActiveHitbox(blockDuration, false));
        this.StartCoroutine(this.blockRight.ActiveHitbox(blockDuration, false));
        FMODUnity.RuntimeManager.PlayOneShot("event:/Enemies/Crickitt_Bite", this.transform.position);
        // swingDirection stays zero, so the swing target reduces to the position minus the current
        // velocity.
        this.attackHitbox1.Swing((HitEvent e) => base.transform.position - this.rb.velocity + swingDirection * this.attackHitbox1.swingStrength, 0.5f, 0f);
        // This coroutine runs on the hitbox's own component, so it stops if that component is
        // disabled or destroyed rather than this enemy.
        this.attackHitbox1.StartCoroutine(this.attackHitbox1.ActiveHitbox(0.5f, false));
        yield break;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool AttackTrigger()
    {
        // Always false, whatever the state.
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CavityWizard()
    {
    }
}
