/*
 * A crab boss paired with a molted king. It can be focused only while the molted king lives, keeps
 * a camera offset until that king is dead, and may aggro it as well. While aimingScepter is set,
 * each physics step turns the king so its up points away from the current target. Its attacks
 * spawn bubble projectiles aimed off its up axis and pairs of opposite ground shockwaves. Die does
 * nothing while invulnerable is set, and otherwise destroys the object after the base death.
 */
using UnityEngine;
using UnityEngine.Playables;
using System.Collections.Generic;
using NaughtyAttributes;

public class BleachedKing : Crab {
    [BoxGroup("Molted King")] public Crab moltedKing;
    [BoxGroup("Molted King")] public PlayableDirector moltedKingPlayable;
    [BoxGroup("Molted King")] public Transform scepter;
    [BoxGroup("Molted King")] public float secondsTilMoltedKingBarAppears;
    [BoxGroup("Molted King")] public float secondsTilMoltedKingActivates;

    [BoxGroup("Kinematics")] public  Transform aimXExtentRight;
    [BoxGroup("Kinematics")] public  Transform aimXExtentLeft;

    [Space(10)]
    [BoxGroup("Bubble")] public ProjectileEntity bubble;
    [BoxGroup("Bubble")] public float bubbleSpeed = 14;
    [BoxGroup("Bubble")] public Transform bubbleSpawnTransform;
    [BoxGroup("Bubble")] public float maxAimCorrection = 30;

    [Space(10)]
    [BoxGroup("SFX")] public string legStabSound;
    [BoxGroup("SFX")] public Transform legStabSoundTransform;

    [Space(10)]
    [BoxGroup("VFX")] public ParticleSystem clawParticle;
    [BoxGroup("VFX")] public ParticleSystem scepterParticle;
    [BoxGroup("VFX")] public ParticleSystem destroyParticle;

    [Space(10)]
    [BoxGroup("Ground Shockwave")] public ProjectileEntity groundShockwaveObject;
    [BoxGroup("Ground Shockwave")] public Transform groundShockwaveSpawnPosition;
    [BoxGroup("Ground Shockwave")] public MeshRenderer groundMR;

    public bool aimingScepter;

    public bool playedCutscene;

    public override void PhysicsUpdate(){
        base.PhysicsUpdate();

        if(aimingScepter && currentTarget != null){
            // The turn is away from the target, at 20 × 30 = 600 degrees a second, which is 12
            // degrees per step at a 0.02 fixed step.
            FaceInGravityDirection(-(currentTarget.center.position - transform.position).normalized, 20f * 30f);
        }
    }

    // Turns the king so its up points along dir, at most speed degrees a second
    public void FaceInGravityDirection(Vector3 dir, float speed){
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.FromToRotation(transform.up, dir) * transform.rotation, speed * Time.fixedDeltaTime);
    }

    public void UnparentScepter(){
        scepter.transform.SetParent(null);
    }

    public void StartAimingScepter(){
        aimingScepter = true;
        // The scepter is taken out of the hierarchy so the king's turning no longer carries it.
        UnparentScepter();
    }

    public void StopAimingScepter(){
        aimingScepter = false;
    }

    public override void Aggro() {
        base.Aggro();

        // The molted king joins in only when the target's sortOrder is above zero.
        if(currentTarget.sortOrder > 0){
            moltedKing.Aggro();
        }
    }

    public override bool currentlySpearable { get {
        return base.currentlySpearable && hasLineOfSight;
    }}

    public override bool canBeFocused { get {
        // Focus depends only on the molted king being alive, not on the base rule.
        return !moltedKing.dead;
    }}

    public void PlayLegStabSound(){
        AudioObject audioAccurateB = AudioManager.instance.SpawnAudioObjectFromBank(legStabSound, legStabSoundTransform.position, legStabSoundTransform);
    }

    public void SpawnBubble(){
        // The two bubbles get opposite yaw signs from the x of the flattened forward. If that x is
        // 1, they are turned by -30 and +30 degrees at the default maxAimCorrection. If it is 0,
        // both go unturned.
        SpawnBubbleDir(-transform.forward.FlattenAndNormalize().x);
        SpawnBubbleDir(transform.forward.FlattenAndNormalize().x);
    }

    public void SpawnBubbleFloor(){
        SpawnBubbleDir(1f);
        SpawnBubbleDir(-1f);
    }

    public override void SetRelativeFocusCameraTarget(){
        base.SetRelativeFocusCameraTarget();

        CameraController.instance.SetRelativeTargetOffset(new Vector3(-1.5f, 3f, 0f), () => moltedKing.dead);
    }

    public void SpawnBubbleDir(float dir = 1){
        ProjectileEntity spawn = Instantiate(bubble, bubbleSpawnTransform.position, Quaternion.identity);
        Vector3 shortestDir = -transform.up.FlattenAndNormalize();
        // The aim starts opposite the king's flattened up. It is rolled about z by the target's
        // offsetAngle, then yawed about y by maxAimCorrection times dir.
        shortestDir = Quaternion.Euler(0f, 0f, currentTarget.offsetAngle) * shortestDir;

        shortestDir = Quaternion.Euler(0f, maxAimCorrection * dir, 0f) * shortestDir;

        spawn.velocity = shortestDir * bubbleSpeed;

        spawn.offset = currentTarget.offset;

        // The destroy particle is made a child of the target's center and aligned with the king's
        // up.
        ParticleSystem ps = Instantiate(destroyParticle, currentTarget.center);
        ps.transform.up = transform.up;
    }

    public void UpdateAimX(){
        aimXExtentLeft.transform.up = (aimXExtentLeft.position - currentTarget.center.position).normalized;
        aimXExtentRight.transform.up = (aimXExtentRight.position - currentTarget.center.position).normalized;
    }

    public void OnDrawGizmos(){
        if(currentTarget == null){ return; }

        // Outside play mode only the ray is drawn. It starts at the target's center and runs 10
        // units on past it, away from the bubble spawn point.
        if(Application.isPlaying){
            UpdateAimX();
        }

        Vector3 dir = -(bubbleSpawnTransform.transform.position - currentTarget.center.position).normalized;
        Gizmos.DrawRay(currentTarget.center.position, dir * 10f);
    }

    public void GroundShockwave(){
        Vector3 dirA = (Util.RandomAngleVector3().ToXZ() + Vector3.down).normalized;
        // dirB is the exact opposite of dirA. If the random vector is (1,0,0), dirA is about
        // (0.71,-0.71,0) and dirB about (-0.71,0.71,0).
        Vector3 dirB = -dirA;

        ProjectileEntity spawnA = EntityV2.SpawnProjectile(groundShockwaveObject, groundShockwaveSpawnPosition.position, dirA, null, new List<ModifierV2>() {});
        ProjectileEntity spawnB = EntityV2.SpawnProjectile(groundShockwaveObject, groundShockwaveSpawnPosition.position, dirB, null, new List<ModifierV2>() {});
    }

    public override void Die(HitEvent e){
        if(invulnerable){
            return;
        }
        base.Die(e);
        Destroy(gameObject);
    }
}
