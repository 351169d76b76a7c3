/*
 * Runs Roland's roll attack as an enemy state. UpdateStateRoutine cuts dialogue, slows time,
 * charges for 15 fixed frames, launches the ball along transform.forward and switches to the roll
 * loop. Wall and bumper hits arrive through Roland's events and the ball's OnBumped listener and
 * reach BumpWall or TryBumpBumper; through the bumped setter they count as bounces only while
 * rolling is true. finalRoll turns true once bounces reach currentMaxBounces or Crash has run.
 * RollForward steers toward rollTargetForward, which aims at targetBumper when SelectTargetBumper
 * picked one and otherwise at the aggro target.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections.Generic;
using Animancer;
using NaughtyAttributes;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;

public class RolandBallState : EnemyState
{
    public string initialAnimationTrigger;
    [BoxGroup("Belly Flop")]
    public AIState bellyFlopState;
    [BoxGroup("Belly Flop")]
    [MinMaxSlider(0f, 100f)]
    public Vector2 bellyFlopRadius;
    public float bellyFlopAngle;
    public float initialChargeTime;
    public float bumperHitPauseTime;
    public int minBounces;
    public int maxBounces;
    public float rollForce;
    public float endLag;
    public float bonkStunTime;

    /// <summary>
    /// Null means roll at the aggro target; SelectTargetBumper sets it, and rollTargetForward and
    /// CanTargetBumper read it.
    /// </summary>
    [SerializeField, ReadOnly]
    public Bumper targetBumper;

    [ReadOnly, Required]
    public Roland roland;

    public Vector3 rollTargetForwardOverride;

    public bool crashed;
    public int bounces;
    /// <summary>
    /// Bounce budget compared against bounces by finalRoll; Crash copies it into bounces.
    /// </summary>
    public int currentMaxBounces;
    public bool forceRollAtPlayer;
    public float lastStartedRolling;
    [HideInInspector] public string state;
    /// <summary>
    /// Instance ID used as the key of the time-scale override, so OnBreak clears the same override
    /// this state set.
    /// </summary>
    public int ID { get { return GetInstanceID(); } }

    [Button("Init Refs")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitRefs()
    {
        roland = GetComponentInParent<Roland>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEnable() {
        base.OnEnable();
        roland.OnBumpedWall += BumpWall;
        roland.OnBumpedBumper += TryBumpBumper;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDisable() {
        base.OnDisable();
        roland.OnBumpedWall -= BumpWall;
        roland.OnBumpedBumper -= TryBumpBumper;
    }

    public Vector3 rollTargetForward
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            Vector3 targetPoint;
            if (targetBumper != null) {
                targetPoint = GetBumperTarget(targetBumper);
            } else {
                targetPoint = enemy.aggroTarget.transform.position;
            }
            // The value passed to MindPlayerVelocity is rollForce / 3 but never below 0.5, e.g.
            // rollForce 9 gives 3 and rollForce 1 gives 0.5.
            Vector3 mindedTargetPoint = AIStateManager.MindPlayerVelocity(targetPoint, enemy.transform.position, Mathf.Max(0.5f, rollForce/3f));
            Vector3 ret = (mindedTargetPoint - enemy.transform.position).normalized;
            // Only the aim at the player is flattened onto the ground plane; a bumper target keeps
            // its vertical component.
            if (targetBumper == null) {
                ret.y = 0f;
                ret.Normalize();
            }
            return ret;
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBreak() {
        // Undoes what UpdateStateRoutine changed: ending animation, visuals, ragdoll, ball VFX,
        // movement pattern and the time-scale override with the same ID.
        enemy.animator.CrossFade("RollEnd", 0f);
        roland.visuals.localEulerAngles = Vector3.zero;
        roland.ragDoll.RestoreDefault();
        roland.vfx.ballVFX.SetActive(false);
        roland.editorSplineNodes.deletable = true;
        roland.movementPattern.enabled = true;
        TimeManager.Instance.ClearTimeScaleOverride(ID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerator UpdateStateRoutine()
    {
        // Only crashed is cleared on entry; bounces keeps its earlier value, so finalRoll also
        // depends on it.
        crashed = false;

        DialogueManager.instance.EndCurrentLine();
        roland.ball.roll.ResetForces();
        roland.ball.roll.ballUpAxis = Vector3.up;
        roland.vfx.ballVFX.SetActive(true);
        roland.editorSplineNodes.deletable = transform.forward == Vector3.zero;
        roland.movementPattern.enabled = false;
        // Slows time to a quarter, blended over 0.25 s; the override stays until OnBreak clears
        // it.
        TimeManager.Instance.SetTimeScaleOverride(0.25f, blendTime: 0.25f, ID: ID);
        roland.damage.enabled = false;
        roland.ball.bounce.entityToIgnoreCollisionsWith = Player.instance.nodeLayers;

        enemy.animator.Play(initialAnimationTrigger);
        // Restarts the current state on layer 0 at normalized time 0, so the charge always plays
        // from its first frame.
        enemy.animator.Play(0, -1, 0f);
        state = "ChargeRoll";
        // The charge lasts 15 fixed frames, e.g. 0.3 s at a 0.02 s fixed step, before the roll is
        // launched.
        yield return IntUtil.WaitFixedFrames(15);

        lastStartedRolling = Time.time;
        MMSoundManager.Instance.PlayAtLocation(roland.transform.position, roland.sounds.mrrousDashGrunt, roland.ball.roll.ballAnimSync);
        roland.headDMGCollider.SetActive(true);
        roland.editorSplineNodes.deletable = false;

        // Launch impulse is fixedDeltaTime * rollForce * 3 along transform.forward, e.g. 0.02 * 10
        // * 3 = 0.6 in magnitude.
        roland.ball.roll.Roll(Time.fixedDeltaTime * rollForce * 3f * transform.forward);

        rolling = true;
        // The flag keeps the anonymous OnBumped listener from being added again on later entries;
        // Crash clears it.
        if (!bumpListenerAdded) {
            bumpListenerAdded = true;
            roland.ball.bounce.OnBumped.AddListener(delegate {
                // Only bumps with a forceScale of at least 50 count as a wall bounce, using the
                // vector from Util.GetFloor as the normal.
                if (roland.ball.bounce.forceScale >= 50f) {
                    BumpWall(Util.GetFloor(transform));
                    roland.vfx.bounceVFX.Spawn(transform.position, Vector3.up);
                }
            });
        }

        while (rolling == false)
            yield return null;

        enemy.animator.Play("RollLoop");
        state = "Roll";
        // Holds the state for bumperHitPauseTime in scaled time after the roll loop starts.
        yield return new WaitForSeconds(bumperHitPauseTime);
    }

    public bool readyToFlop {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return Player.instance.currentlyGrounded && enemy.DistanceFromTarget.Intersects(bellyFlopRadius);
        }
    }

    public bool finalRoll {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            // Crash sets both crashed and bounces to currentMaxBounces, so either term alone ends
            // the sequence after a crash.
            return crashed || bounces >= currentMaxBounces;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RollForward()
    {
        // While bumped is true, the ball rotation is left unchanged.
        if (bumped)
        {
        } else {
            // Off screen, the ball faces the camera position at camera height, using the camera's
            // up axis. Vector3.Lerp clamps t to 1, so the factor 100 yields the camera position
            // itself.
            if (!roland.view.isVisible) {
                Transform mainCamTransform = Camera.main.transform;
                Vector3 oobCameraPos = Vector3.Lerp(
                    roland.transform.position, 
                    mainCamTransform.position, 100f);
                oobCameraPos.y = mainCamTransform.position.y;
                roland.ball.roll.ballUpAxis = mainCamTransform.up;
                roland.ball.roll.ballRotation = 
                    Quaternion.LookRotation(
                        (oobCameraPos - roland.transform.position).normalized, 
                        mainCamTransform.up);
            } else {
                roland.ball.roll.ballUpAxis = Vector3.up;
                roland.ball.roll.ballRotation = Quaternion.LookRotation(rollTargetForward, Vector3.up);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetBumperTarget(Bumper bumper)
    {
        // Point behind the bumper, offset from its centre against the pad's forward by the pad's
        // local Y scale. It is then projected onto the unit segment along this transform's right
        // axis and then onto the one along its left.
        Vector3 target = bumper.transform.position - bumper.pad.transform.forward * bumper.pad.transform.localScale.y;
        target = MMMaths.ProjectOntoSegment(target, transform.position, transform.position + transform.right, out _);
        target = MMMaths.ProjectOntoSegment(target, transform.position, transform.position - transform.right, out _);
        return target;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SelectTargetBumper(Vector3 forward, float maxAngle = -1f)
    {
        // First pass takes the first bumper, in nearestBumpers order, that is stepOn and is not
        // the current target. When maxAngle is positive, the bumper must also lie within maxAngle
        // degrees of forward.
        targetBumper = Player.instance.nearestBumpers.Find(bumper => {
            if (bumper.pad.stepOn == false)
                return false;
            if (!CanTargetBumper(bumper))
                return false;
            if (maxAngle > 0f) {
                return Vector3.Angle(forward, GetBumperTarget(bumper) - enemy.transform.position) < maxAngle;
            }
            return true;
        });

        // The fallback drops the angle test. If nothing passes either pass, targetBumper becomes
        // null and the roll aims at the player.
        if (targetBumper == null)
            targetBumper = Player.instance.nearestBumpers.Find(
                bumper => bumper.pad.stepOn && CanTargetBumper(bumper));
    }

    // The next bumper to roll at is never the one already aimed at (just bounced off)
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanTargetBumper(Bumper bumper)
    {
        return bumper != targetBumper;
    }

    public bool bumped {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _bumped;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // A bounce counts only when bumped is set true during a roll. E.g. bounces 2 becomes
            // 3, and finalRoll holds when currentMaxBounces is 3.
            if (value == true && rolling)
            {
                bounces++;
                roland.vfx.bounceVFX.Spawn(transform.position, Vector3.up);
            }
            _bumped = value;
        }
    }

    public bool rolling {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _rolling;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Rolling points the shiny model along transform.forward; stopping points it straight
            // up.
            if (value == true)
                roland.ball.roll.shinyModel.transform.forward = transform.forward;
            else
                roland.ball.roll.shinyModel.transform.forward = Vector3.up;
            _rolling = value;
        }
    }

    public Vector3 cachedBumpVelocity;
    public bool _bumped, _rolling;
    private bool bumpListenerAdded;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BumpWall(Vector3 normal) {
        // Hits outside a roll are ignored, so neither the cached velocity nor the bounce count
        // changes.
        if (!rolling)
            return;
        cachedBumpVelocity = MMMaths.Vector3Bounce(Vector3.ProjectOnPlane(cachedBumpVelocity, normal), normal);
        bumped = true;
        rolling = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryBumpBumper(Bumper bumper) {
        if (!rolling)
            return;

        // A bumper hit adds a short hit freeze and camera shake and counts a bounce. It then lets
        // the bumper launch the ball transform with a 0.25 value.
        GameManager.instance.SmallHitFreeze();
        MMCameraShakeEvent.Trigger(15f, 0.1f, Time.deltaTime * 15f, 0.1f, 0.8f);
        bumped = true;
        rolling = true;

        bumper.Bump(roland.ball.roll.transform, 0.25f);
        return;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Crash()
    {
        // Setting rolling false first makes later wall and bumper events return early. Pinning
        // bounces to the maximum makes finalRoll true.
        rolling = false;
        roland.vfx.enrage.SetActive(false);
        roland.ball.roll.enabled = false;
        enemy.animator.SetTrigger(AnimParam.HitWallTrig);
        roland.comp.Unroll();
        bumpListenerAdded = false;
        crashed = true;
        bounces = currentMaxBounces;
    }
}
