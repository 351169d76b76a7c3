using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;

/// <summary>
/// An entity that you can grapple to.
/// </summary>
public class GrapplePointEntity : Entity
{
    [BoxGroup("Grapple Point")] public Transform pointToLaunchTo;
    /// <summary>
    /// If this is disabled, the player's nominal jump strength will be used.
    /// </summary>
    [BoxGroup("Grapple Point")] public bool overrideLaunchSpeed = false;
    [BoxGroup("Grapple Point")][ShowIf(nameof(overrideLaunchSpeed))] public float launchSpeedOverride = 20.0f;
    [BoxGroup("Grapple Point")] public bool overrideSwingCurve = false;
    [BoxGroup("Grapple Point")][ShowIf(nameof(overrideLaunchSpeed))] public AnimationCurve swingCurveOverride = null;
    [BoxGroup("Grapple Point")] public bool overrideMaxVerticalTargetingDistance = false;
    [BoxGroup("Grapple Point")][ShowIf(nameof(overrideLaunchSpeed))] public float maxVerticalTargetingDistanceOverride = 20.0f;

    public bool triedAssigningGrappleableParent = false;

    public GameObject climbableParentObject
    {
        get
        {
            if (_climbableParentObj == null && !triedAssigningGrappleableParent) triedAssigningGrappleableParent = true;
            return _climbableParentObj;
        }
    }
    public GameObject _climbableParentObj = null;

    public static List<GrapplePointEntity> AllGrapplePoints = new List<GrapplePointEntity>();

    public bool IsBeingUsed
    {
        get
        {
            return Player.instance != null && Player.instance.isGrappling && Player.instance.spearTech.currentSpearTarget == this;
        }
    }

    /// <summary>
    /// The initial speed the grapple point uses when launching the player.
    /// </summary>
    public float launchSpeed
    {
        get
        {
            return overrideLaunchSpeed ? launchSpeedOverride : Player.instance.jumpStrength;
        }
    }

    public float maxVerticalTargetingDistance
    {
        get
        {
            return overrideMaxVerticalTargetingDistance ? maxVerticalTargetingDistanceOverride : Player.instance.maxVerticalTargetingDistance;
        }
    }

    public AnimationCurve swingCurve
    {
        get
        {
            return overrideSwingCurve ? swingCurveOverride : Player.instance.swingCurve;
        }
    }

    public float minDescent
    {
        get
        {
            return Player.instance.airMinDescent;
        }
    }

    /// <summary>
    /// Set the transform that represents the point the player latches to when grappling.
    /// </summary>
    [ButtonAttribute]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetLinePoint()
    {
        rope.endPoint = lineTF;
        rope.ListenToEndPoint();
    }

    /// <summary>
    /// The offset to add when transforming a worldspace hitpoint to a localspace position when creating a grapple hitpoint object
    /// </summary>
    [BoxGroup("Line")] public float lineOffset;
    /// <summary>
    /// The layers that this point can collide with when dropping down and attaching itself to the surface
    /// </summary>
    [BoxGroup("Line")] public LayerMask lineCollisionLayers;
    /// <summary>
    /// The transform where the Support Line connects and where it wraps around this grapple point
    /// </summary>
    [BoxGroup("Line")] public Transform lineTF;
    [BoxGroup("Line")] public GrappleRope rope;

    /// <summary>
    /// The position this grapple point will start at. This is if you want this grapple point to start in the air, in a position outside of the normal Support Line.
    /// </summary>
    [BoxGroup("Grapple Point")] public Transform initialFlyPos;
    /// <summary>
    /// The position this grapple point will end up in after dropping down.
    /// </summary>
    [BoxGroup("Grapple Point")] public Transform droppedFlyPos;

    [BoxGroup("Fly")] public bool canFly = false;
    public bool _flying = false;
    public bool _resetting = false;

    /// <summary>
    /// The delay in seconds until the grapple point will drop from the sky if the game is loaded when this grapple point is present
    /// </summary>
    [BoxGroup("Fly")] public float initFlyWaitTime = 2;
    /// <summary>
    /// The animator responsible for animating reeling in and out of the reel
    /// </summary>
    [BoxGroup("Fly")] public Animator fishingReelAnim;
    [BoxGroup("Fly")] public float flySpeed = 0.05f;

    [BoxGroup("Fly")] public GameObject reelSFX;

    public override bool currentlySpearable
    {
        get
        {
            return !_flying;
        }
    }

    public override bool forceOutOfSpearRange
    {
        get { return _flying || _resetting; }
    }

    public override bool NeedsUpdate
    {
        get
        {
            return _flying;
        }
    }

    public override SpearTech.SPEARHITTYPE spearableType => SpearTech.SPEARHITTYPE.GRAPPLE;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Fly()
    {
        if (_flying) return;

        if (fishingReelAnim != null)
            fishingReelAnim.SetTrigger("Trigger");

        StartCoroutine(FlyRoutine());

        if (reelSFX != null)
        {
            GameObject newReelSFX = Instantiate(reelSFX, transform);

            if (!rope.fb.ListComponentsMatchingType(out List<FMODStudioSource> loopSources))
            {
                FMODStudioSource fmodS = newReelSFX.GetComponent<FMODStudioSource>();

                if (fmodS != null)
                {
                    fmodS.OneShot = false;
                    fmodS.PlayOnAwake = true;
                    fmodS.Play();
                }
            }
            else
            {
                foreach (FMODStudioSource loopS in loopSources)
                {
                    loopS.PlayOnAwake = false;
                    loopS.OneShot = true;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator FlyRoutine(bool firstDrop = false)
    {
        _flying = true;
        _resetting = false;

        if(firstDrop)
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            if(rb != null)
            {
                rb.useGravity = true;
            }
        }

        yield return new WaitForSeconds(1.0f);

        void LoopToOriginalMusic()
        {
            // Revert to original music
            if (!rope.fb.ListComponentsMatchingType(out List<FMODStudioSource> loopSources))
            {
                if (GetComponentInChildren<FMODEntityVariant>())
                {
                    Destroy(GetComponentInChildren<FMODEntityVariant>().gameObject);
                }
            }
            else
            {
                // Revert to original music
                foreach (FMODStudioSource loopS in loopSources)
                {
                    loopS.PlayOnAwake = false;
                    loopS.OneShot = false;
                }
            }
        }

        Tween flyTween = null;

        Vector3 localDest = firstDrop ? Vector3.zero : initialFlyPos != null ? initialFlyPos.localPosition : Vector3.zero;

        flyTween = transform.DOLocalMove(localDest,(firstDrop ? 7.0f : (1 / flySpeed)) - (firstDrop ? 1.0f : 0))
            .SetEase(firstDrop ? Ease.InOutSine : Ease.OutSine)
            .OnComplete(() => 
            { 
                _flying = false;
                LoopToOriginalMusic();
            });

        if(firstDrop) flyTween.SetDelay(1.6f);

        if (!_flying)
        {
            if(flyTween != null && flyTween.IsActive() && flyTween.IsPlaying())
            {
                flyTween.Kill();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FirstDrop()
    {
        StartCoroutine(FlyRoutine(true));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsFlying()
    {
        return _flying;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEnable()
    {
        base.OnEnable();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDisable()
    {
        _flying = false;
        StopAllCoroutines();

        base.OnDisable();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmos()
    {
        if (pointToLaunchTo != null)
        {
            Gizmos.DrawLine(transform.position, pointToLaunchTo.position);
        }
    }
}
