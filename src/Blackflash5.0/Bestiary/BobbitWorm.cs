using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BobbitWorm : Enemy {
    [HideInInspector] public bool burrowed;
    public Transform grabTransform;
    // the burrow it heads for and the spline it follows through: hidden while it burrows
    public Transform targetBurrow, followThroughSpline;
    public float animatorSpeed = 1.65f;

    public override void Start() {
        base.Start();

        UnparentPart(grabTransform);
    }

    public void ExecuteGrabbedEntity(){
        if(grabbedEntity == null){ return; }

        if(grabbedEntity.GetComponent<Shell>() is Shell s && s != null && s.shellType != Shell.ShellType.HERMIT_CRAB){
            StartCoroutine(TakePlayerShellRoutine(grabbedEntity.GetComponent<Player>()));
        } else {
            grabbedEntity.Hurt(new HitEvent(grabTransform.transform.position, damage));
            grabbedEntity.TakeExternalVelocityAdjust((-transform.up).normalized, 0f, 1000000f, 0f, shouldCameraShake: false);
        }
    }

    public override IEnumerator GetSpearYankedRoutine(Player yanker){
        SpearYank();

        yield return MovesetPart(6, 0f, false, false, false);

	    yield return new WaitForSeconds(1f);

        Die();

        trackParticle.Pause();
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

        animator.speed = animatorSpeed * (1 - ((sandVolume?.deepAmount + 0.05f) ?? 0f));
    }

    public override bool onGround { get {
        return Physics.Raycast(transform.position, -transform.up, out RaycastHit info, 0.2f, Helper.GetRockMask());
    }}
    
    public void PlayerTryEscape(){
        if(currentState is not BobbitWormIdle){ Debug.LogWarning("No."); return; }

        Player player = InputDatabase.inst.players[0];

        if(!player.HasEntity(null)){ Debug.LogWarning("No."); return; }

        StartCoroutine(TakePlayerShellRoutine(player));
    }

    public IEnumerator TakePlayerShellRoutine(Player p){
        if(!p.HasEntity(null)){ Debug.LogWarning("No."); yield break; }

        p.GetComponentInChildren<SlamParryHitbox>().enabled = false;

        shakeAmount = 0.55f;

        AudioObject destroy = AudioManager.instance.CreateAudioObject("PlayerDestroyShell", grabHitbox.transform.position, grabHitbox.transform).SetPitch(0.75f).Play();
        AudioObject suck = AudioManager.instance.CreateAudioObject("PlayerRipShell", grabHitbox.transform.position, grabHitbox.transform).SetPitch(0.75f).Play();

        Shell s = p.entity.GetComponent<Shell>();

        if(s == null){
            Debug.LogWarning("No.");
            yield break;
        }

        ParticleSystem destroyParticle = Instantiate(s.shatterParticle, s.transform.position, Quaternion.LookRotation(transform.up, McUtility.RandomXZDirection()), null);

        s.DestroyShell();

        yield return null;

        yield return new WaitForSeconds(0.75f);
    }
}
