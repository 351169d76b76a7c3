/*
 * A burrowing enemy that cannot be damaged or focused while burrowed. A grab strips a shelled
 * player's shell, and anything else takes the grab hitbox's scaled damage and a push. A spear yank
 * unburrows it, plays moveset part 6 and kills it a second later. MovesetPart drives the animator
 * through an integer parameter and updates burrowed only when the part ends. The animator runs
 * slower the deeper the sand volume reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BobbitWorm : Enemy {
    [HideInInspector] public bool burrowed;
    public Transform grabTransform;
    // The burrow it heads for and the spline it follows through: hidden while it burrows
    public Transform targetBurrow, followThroughSpline;
    public float animatorSpeed = 1.65f;
    public BobbitGrabHitbox grabHitbox;
    public ParticleSystem trackParticle;
    public SandVolume sandVolume;

    public override void Start() {
        base.Start();

        // The grab point is taken out of the hierarchy at start, so the worm's own motion no
        // longer carries it.
        UnparentPart(grabTransform);
    }

    public void ExecuteGrabbedEntity(){
        if(grabbedEntity == null){ return; }

        // A player with a shell loses the shell and takes no damage on this path.
        if(grabbedEntity is Player p && p.shell != null){
            StartCoroutine(TakePlayerShellRoutine(p));
        } else {
            grabbedEntity.TakeDamage(new HitEvent(grabbedEntity, grabTransform.transform.position, Vector3.zero, grabHitbox.scaledDamage));
            grabbedEntity.TakeExternalVelocityAdjust((-transform.up).normalized, 0f, 1000000f, 0f, shouldCameraShake: false);
        }
    }

    public override IEnumerator GetSpearYankedRoutine(Player yanker){
        SpearYank();

        // Part 6 plays with no delay, no facing and no root motion, and burrowed stays false
        // afterwards.
        yield return MovesetPart(6, 0f, false, false, false);

	    yield return new WaitForSeconds(1f);

        Die();

        trackParticle.Pause();
    }

    public void UnparentPart(Transform part){
        part.SetParent(null);
    }

    // Pulled out of its burrow by the spear
    public void SpearYank(){
        burrowed = false;
        onSuccessfulHit.Invoke();
    }

    // After delay, plays part index of its moveset (the animator's "MovesetPart") and waits till it has played
    public IEnumerator MovesetPart(int index, float delay, bool lookAtPlayer, bool rootMotion, bool burrowAfter){
        yield return new WaitForSeconds(delay);
        animator.applyRootMotion = rootMotion;
        animator.SetInteger("MovesetPart", index);
        // One frame is waited so the animator has taken up the new part before its normalizedTime
        // is read.
        yield return null;
        // The loop ends once layer 0's current state reaches the end of its first play.
        while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f){
            if(lookAtPlayer){ LookAtPlayer(); }
            yield return null;
        }
        burrowed = burrowAfter;
    }

    public void LookAtPlayer(){
        if(currentTarget == null){ return; }
        
        transform.LookAt((currentTarget.center.position - transform.position).FlattenAndNormalize() + transform.position);
    }

    public override bool canBeDamaged { get {
        return (!burrowed) && base.canBeDamaged;
    }}

    public override bool canBeFocused { get {
        return !burrowed && base.canBeFocused;
    }}

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();

        // Without a sand volume the null falls back to 0 and speed is 1.65. With deepAmount 0.5 it
        // is 1.65 × 0.45, about 0.74.
        animator.speed = animatorSpeed * (1 - ((sandVolume?.deepAmount + 0.05f) ?? 0f));
    }

    public override bool onGround { get {
        return Physics.Raycast(transform.position, -transform.up, out RaycastHit info, 0.2f, GameManager.instance.lmask_Default);
    }}
    
    public void PlayerTryEscape(){
        // Escape works only while the worm idles and the player has an entity.
        if(activeAIState is not BobbitWormIdle)
        {
            Debug.LogWarning("No.");
            return;
        }

        Player player = Player.instance;

        if(player.entity == null)
        {
            Debug.LogWarning("No.");
            return;
        }

        StartCoroutine(TakePlayerShellRoutine(player));
    }

    public IEnumerator TakePlayerShellRoutine(Player p){
        if(p.entity == null)
        {
            Debug.LogWarning("No.");
            yield break;
        }

        p.GetComponentInChildren<SlamParryHitbox>().enabled = false;

        CameraController.instance.ScreenShake(0.55f);

        AudioObject destroy = AudioManager.instance.CreateAudioObject("PlayerDestroyShell", grabHitbox.transform.position, grabHitbox.transform).SetPitch(0.75f).Play();
        AudioObject suck = AudioManager.instance.CreateAudioObject("PlayerRipShell", grabHitbox.transform.position, grabHitbox.transform).SetPitch(0.75f).Play();

        Shell s = p.shell;

        if(s == null){
            Debug.LogWarning("No.");
            yield break;
        }

        // The shatter particle is placed at the shell, facing the worm's up with a random up
        // vector, before the shell dies.
        ParticleSystem destroyParticle = Instantiate(s.shatterParticle, s.transform.position, Quaternion.LookRotation(transform.up, Util.RandomAngleVector3().ToXZ()), null);

        s.Die();

        yield return null;

        yield return new WaitForSeconds(0.75f);
    }
}
