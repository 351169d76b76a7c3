/*
 * Drives a single scene camera as an orbiting third-person rig. Each LateUpdate reads a pitch/yaw
 * pair and places a pivot above the tracked transform. It then backs the camera away along the
 * view direction, shortening that distance for walls and active zoom requests, and smooths the
 * move and adds shake. The other public methods do not move the camera themselves: they change
 * shared fields (the pitch/yaw pair, targetOverride, relativeTargetOffset, the slow-zoom list, the
 * shake timer and strength) that the next LateUpdate consumes, or force that pass at once when
 * called with instant. Cutscene and zoom timing runs on DOTween delayed calls and tweens, and
 * offset resets run on a coroutine. Awake has to run before the static Shake can reach this
 * controller.
 */
using System.Collections.Generic;
using Cinemachine;
using CameraShake;
using static Player;
using NaughtyAttributes;
using PelbeLia.VFX;
using PelbeLia.AggroCamera;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

using PostProcessing = UnityEngine.Rendering.PostProcessing;
using PostProcessingLayer = UnityEngine.Rendering.PostProcessing.PostProcessLayer;
using PostProcessingVolume = UnityEngine.Rendering.PostProcessing.PostProcessVolume;
using ICamera = Cinemachine.ICinemachineCamera;

/// <summary>
/// LateUpdate leaves the camera where it is unless Player.instance and settings are both non-null
/// and neither debug lock is set.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// LateUpdate tests only for TrackingPlayer, the one state in which stick input turns the
    /// camera; in any other state the angles change only when a method writes them.
    /// </summary>
    public enum CameraState
    {
        TrackingPlayer,
        Focusing,
        Cutscene,
        Deathpit,
        Takeover,
        Transition
    }

    /// <summary>
    /// A handle for one zoom request; LateUpdate sums the amount of every instance in the owner's
    /// list, so overlapping requests add up, and each stays counted until Exit removes it.
    /// </summary>
    public class SlowZoomInstance
    {
        public float amount = 0f;
        public CameraController owner;

        /// <summary>
        /// With instant the instance leaves the list at once, so its amount drops out of the sum in
        /// one frame, though the camera still eases back at the MoveTowards rate. Otherwise amount
        /// tweens to zero over time after delay and the instance is removed only when that tween
        /// completes. Without an owner nothing happens.
        /// </summary>
        public void Exit(float delay, float time, bool instant)
        {
            if (owner == null) return;
            if (instant) owner.slowZoomInstances.Remove(this);
            else DOTween.To(() => amount, x => amount = x, 0f, time).SetDelay(delay).OnComplete(() => owner.slowZoomInstances.Remove(this));
        }
    }

    public class CoroutineLog
    {
        public string _nameActiveCoroutine;
        public float _timeStarted;
        public int _numCoroutinesClobbered;
    }

    public static readonly string s_CameraProfilerGroup = nameof(CameraController);
    /// <summary>
    /// Static, so setting it makes LateUpdate return early on every controller.
    /// </summary>
    public static bool debugLockCamera = false;
    public const float debugCameraPanSpeed = 5;
    public const float debugCameraRotationSpeed = 30;

    public bool _playerWasPlatforming = false;
    public bool _playerWasClimbing = false;
    public float _timeFocusLastValid = float.NegativeInfinity;
    public readonly HashSet<CinemachineFreeLook> _camerasBeingCentered = new HashSet<CinemachineFreeLook>();

    public FocusTargetDetector<Enemy> _focusTargetDetector;

    public Plane[] _frustumCache;
    public Transform _defaultCutsceneFollow = null;
    public CinemachineVirtualCameraBase _activeCamera;
    public CameraTakeover _activeTakeover;
    public CinemachineBlendOverride _blendOverride;
    public CameraSettings settings;
    public CinemachineTargetGroup targetGroup;
    public bool _isInitialized = false;

    public CameraState _lastCheckedState;
    public TrackingMode _lastCheckedMode;
    public float _lastCheckedValue = -1f;
    public float _lastCheckedTime = -1f;
    public float _repeatedCheckCount = 0f;

    public CoroutineLog _coroutineLog = new CoroutineLog();
    public bool _hasDebugSettings;

    [ReadOnly]
    [SerializeField]
    public CameraState _state;
    public TrackingMode _mode;

    public static bool throwCamEnabled = false;

    /// <summary>
    /// Layers the sphere cast in LateUpdate treats as walls; a hit pulls the camera in to the hit
    /// distance.
    /// </summary>
    public LayerMask wallMask;
    public LayerMask focusBlockMask;

    /// <summary>
    /// Radius of that sphere cast, so the camera's centre stops about this far from the wall
    /// surface it hits.
    /// </summary>
    public float trackingSphereRadius = .25f;

    public bool autoFocusFOV = false;

    /// <summary>
    /// First choice of tracking target in LateUpdate, ahead of cameraTarget and then the player;
    /// AddCutscene sets it and CutsceneComplete clears it.
    /// </summary>
    public Transform targetOverride = null;
    public Enemy _potentialFocusTarget;
    public Enemy _lastFocusTarget = null;
    public float _focusHoldTime = 0f;
    public Transform _cachedFollowTarget = null;
    public readonly static HashSet<int> s_scenesChecked = new HashSet<int>();
    /// <summary>
    /// Set by Awake, so the last controller to wake is the one the static members reach; static
    /// Shake does nothing while it is null.
    /// </summary>
    public static CameraController _i;
    /// <summary>
    /// Comes from a Camera on this object, or Camera.main when there is none.
    /// </summary>
    public Camera _cachedCamera;
    public CinemachineBrain _cachedBrain;
    public bool _cutsceneHasBrain = false;

    public Camera _timelineCamera;

    public PostProcessingLayer layer;
    public PostProcessingVolume globalPostProcessing;
    public PostProcessingVolume optionalPostProcessing;
    public PostProcessingVolume drunkPostProcessing;
    public PostProcessing.DepthOfField dof;

    public Vector3 _shellTrackingOffset;
    /// <summary>
    /// Invoked at the end of each LateUpdate pass that moved the camera, including the extra passes
    /// run by the instant look calls, so listeners see the final position and rotation.
    /// </summary>
    public UnityEvent UpdateApplied;
    public RenderTexture TutorialPauseRenderTexture;
    public GameObject TutorialPauseRenderCanvasGO;
    public const string CinemachineGroup = "Cinemachine";
    [SerializeField, BoxGroup(CinemachineGroup),
    Tooltip("Needs to be higher than the highest cutscene camera value.")]
    public int priorityActiveCamera = 16;
    [SerializeField, BoxGroup(CinemachineGroup)]
    public int priorityDisabledCamera = 4;
    [SerializeField, BoxGroup(CinemachineGroup),
    Tooltip("The default third person follow camera")]
    public CinemachineVirtualCameraBase defaultCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
    Tooltip("The player follow camera to use when the player is doing a platforming section")]
    public CinemachineVirtualCameraBase platformingCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
     Tooltip("Fixed follow camera for when the player falls in a pit.")]
    public CinemachineVirtualCamera deathpitCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
    Tooltip("Camera to use when focused on a target")]
    public CinemachineVirtualCameraBase focusCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
    Tooltip("Camera to use when throw cam is active and player is not in focus mode")]
    public CinemachineVirtualCameraBase aimCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
    Tooltip("Camera to use when Kril is climbing on something")]
    public CinemachineVirtualCameraBase climbCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
     Tooltip("Camera to use when Kril is mid-swing with the grappling hook")]
    public CinemachineVirtualCameraBase grappleCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
     Tooltip("Camera to use when Kril is doing a spear-throwing animation that we want to juice up")]
    public CinemachineVirtualCameraBase juicedThrowCamera;
    [SerializeField, BoxGroup(CinemachineGroup),
     Tooltip("Camera to use when Kril is spear-fishing.")]
    public CinemachineVirtualCameraBase fishingCamera;

    [SerializeField, BoxGroup(CinemachineGroup),
     Tooltip("Camera to use for Kril's dispatch move.")]
    public CinemachineVirtualCameraBase dispatchCamera;

    [SerializeField, BoxGroup(CinemachineGroup),
     Tooltip("Camera to use when no custom Cutscene camera is detected on target")]
    public CinemachineVirtualCameraBase cutsceneCamera;

    public const string CinemachineTransformsGroup = "Cinemachine Transforms";
    [UnityEngine.Serialization.FormerlySerializedAs("playerFollowInferredHeadingTransform"),
    UnityEngine.Serialization.FormerlySerializedAs("playerFollowTransform"), SerializeField,
    BoxGroup(CinemachineTransformsGroup),
    Tooltip("Transform which tracks player's position and locks the orientation to the player.view")]
    public Transform followLockedHeading;
    [UnityEngine.Serialization.FormerlySerializedAs("playerFollowControlledHeadingTransform"), SerializeField,
    BoxGroup(CinemachineTransformsGroup),
    Tooltip("Transform which tracks player's position with heading determined by player's aim values")]
    public Transform followControlledHeading;
    [UnityEngine.Serialization.FormerlySerializedAs("playerFocusFollowTransform"), SerializeField,
    BoxGroup(CinemachineTransformsGroup),
    Tooltip("Transform which tracks the player, but facing the direction of their focus target.")]
    public Transform followFocusHeading;
    [UnityEngine.Serialization.FormerlySerializedAs("playerLookAtTransform"), SerializeField,
    NaughtyAttributes.BoxGroupAttribute("Cinemachine Transforms"),
    Tooltip("Transform representing what the player is looking at/focusing on.)")]
    public Transform lookAtFocus;
    [UnityEngine.Serialization.FormerlySerializedAs("playerGrappleTarget"), SerializeField,
    NaughtyAttributes.BoxGroupAttribute("Cinemachine Transforms"),
    Tooltip("Transform for the current grapple target.)")]
    public Transform lookAtGrapple;

    public HashSet<ICamera> _freeLookCams;
    public HashSet<ICamera> _thirdPersonFollowCams;
    public HashSet<ICamera> _ownedVCams;
    public HashSet<ICamera> _nonOwnedFixedVCams;
    public LensSettings _cutsceneFallbackLensSettings;

    [SerializeField, Tooltip("Stop updating camera state and transforms (useful for testing/adjusting cameras in PlayMode)")]
    public bool DEBUG_disableCameraControl = false;

    public int cameraDefaultLayers;

    public CameraShaker shaker;

    public bool _playerWasDisabled = false;
    public bool _isCenteringAim = false;
    public Coroutine _centeringRoutine = null;
    public Tween _centeringTween;

    /// <summary>
    /// The pivot from the latest LateUpdate, taken before wall shortening and smoothing;
    /// AdjustYOffset works back from its height.
    /// </summary>
    public Vector3 _lastTrackedPosition;

    /// <summary>
    /// In _followPitchYaw, x is pitch and y is yaw in degrees; input, cutscenes and the look
    /// methods all write it, and LateUpdate builds the rotation from it with zero roll.
    /// </summary>
    public Vector2 _followPitchYaw, _followEulerVelocities;
    public Vector2 _focusPitchYaw, _focusPitchYawTargets, _focusEulerVelocities;
    public Vector3 _focusOffsetPoint, _fromPlayerToTarget, _fromFocusOffsetToTarget;

    public static bool _hasWarnedNaN = false;

    public Vector3 _lastFollowPosition;
    public Quaternion _lastFollowRotation;
    public Vector3 _lastFocusPosition;
    public Quaternion _lastFocusRotation;
    public PostProcessing.DepthOfField _dofProfile;
    public float currentAutoRotateRate = 0f;
    public float currentAutoTiltRate = 0f;
    public Quaternion targetFocusRotation;
    /// <summary>
    /// True from AddCutscene until CutsceneComplete is called with returnControl.
    /// </summary>
    public bool _isCutsceneBlockingControls = false;
    /// <summary>
    /// The running cutscene's shot, or null; activeCutscene reads it and each AddCutscene's delayed
    /// end compares against it.
    /// </summary>
    public Transform _currentCutsceneTarget = null;
    public Sequence _cutsceneFollowTweens = null;
    public Coroutine _cutsceneCoroutine = null;
    public Coroutine _currentStopCutsceneRoutine = null;
    public Tweener currentPosTween;
    public Tweener currentRotTween;
    public PostProcessingVolume vignettePostProcessing;
    public bool specialVignetting = false;
    /// <summary>
    /// Rebuilt every LateUpdate as the sum of all slow-zoom amounts; currentSlowZoom follows it at
    /// one unit per second.
    /// </summary>
    public float currentSlowZoomTarget = 0f;
    public float currentSlowZoom = 0f;
    public List<SlowZoomInstance> slowZoomInstances = new List<SlowZoomInstance>();
    public PostProcessExample waterDropsPP;

    public static CameraController instance { get { return _i; } }
    public Transform cameraTarget;
    public bool furniture, solveOffscreenTarget;
    /// <summary>
    /// relativeTargetOffset is rotated by the camera rotation before it is added to the pivot, so
    /// an offset of (1, 0, 0) always shifts the pivot to the camera's right.
    /// </summary>
    public Vector3 centerCastPosition, DynamicRotation, relativeTargetOffset;
    /// <summary>
    /// shakeTime counts down in LateUpdate, and while it is above zero each frame adds a fresh
    /// random offset of up to shakeStrength times settings.shakeMultiplier.
    /// </summary>
    public float shakeTime, shakeStrength;

    /// <summary>
    /// Must run before the static members are used, since they go through _i.
    /// </summary>
    public void Awake()
    {
        _i = this;
        _cachedCamera = GetComponent<Camera>();
        if (_cachedCamera == null) _cachedCamera = Camera.main;
        _isInitialized = true;
    }

    /// <summary>
    /// Runs after Update, so the target has already moved this frame when the camera follows it.
    /// </summary>
    public void LateUpdate()
    {
        Player p = Player.instance;
        if (DEBUG_disableCameraControl || debugLockCamera || p == null || settings == null) return;
        Transform target = targetOverride != null ? targetOverride : cameraTarget != null ? cameraTarget : p.transform;
        if (_state == CameraState.TrackingPlayer && p.input != null)
        {
            Vector2 axis = p.input.GetCameraAxis();
            // Input is scaled by gain and deltaTime, so a full horizontal deflection turns
            // BaseYawGain degrees per second; vertical input is negated before it becomes pitch.
            _followPitchYaw += new Vector2(-axis.y * settings.BasePitchGain, axis.x * settings.BaseYawGain) * Time.deltaTime;
            // With maxLookDownAngle 30 and maxLookUpAngle 60, pitch stays within -30 to 60; angles
            // set by other methods are clamped only once input tracking resumes.
            _followPitchYaw.x = Mathf.Clamp(_followPitchYaw.x, -settings.maxLookDownAngle, settings.maxLookUpAngle);
        }
        currentSlowZoomTarget = 0f;
        // Amounts 0.3 and 0.2 give a target of 0.5.
        foreach (SlowZoomInstance z in slowZoomInstances) currentSlowZoomTarget += z.amount;
        // The step is capped at deltaTime, so going from 0 to 0.5 takes half a second.
        currentSlowZoom = Mathf.MoveTowards(currentSlowZoom, currentSlowZoomTarget, Time.deltaTime);
        Quaternion rot = Quaternion.Euler(_followPitchYaw.x, _followPitchYaw.y, 0f);
        Vector3 pivot = target.position + Vector3.up * settings.trackingVerticalOffset + rot * relativeTargetOffset;
        // With maxZoom 6 and currentSlowZoom 0.3 the distance is 4.2; a total of 1 or more clamps
        // it to zero.
        float dist = settings.maxZoom * Mathf.Clamp01(1f - currentSlowZoom);
        // Casting from the pivot toward the camera's back keeps the camera on the near side of
        // walls between it and the target.
        if (Physics.SphereCast(pivot, trackingSphereRadius, rot * Vector3.back, out RaycastHit hit, dist, wallMask)) dist = hit.distance;
        _lastTrackedPosition = pivot;
        // With TrackingSmoothingTime 0.1 at 60 fps the factor is about 0.17 per frame; Lerp clamps
        // a factor above 1, and a smoothing time of zero or less snaps straight to the goal.
        // Rotation is applied unsmoothed.
        Vector3 position = Vector3.Lerp(transform.position, pivot - rot * Vector3.forward * dist, settings.TrackingSmoothingTime > 0f ? Time.deltaTime / settings.TrackingSmoothingTime : 1f);
        if (shakeTime > 0f)
        {
            shakeTime -= Time.deltaTime;
            position += Random.insideUnitSphere * shakeStrength * settings.shakeMultiplier;
        }
        transform.SetPositionAndRotation(position, rot);
        UpdateApplied?.Invoke();
    }

    /// <summary>
    /// The instance starts at amount zero and tweens up to amount over time after delay; it stays
    /// in the sum until Exit is called on the returned handle.
    /// </summary>
    public SlowZoomInstance EnterSlowZoom2D(float delay, float amount, float time)
    {
        SlowZoomInstance zoom = new SlowZoomInstance { owner = this };
        slowZoomInstances.Add(zoom);
        DOTween.To(() => zoom.amount, x => zoom.amount = x, amount, time).SetDelay(delay);
        return zoom;
    }

    public void ScreenShake(float strength, float time = 0.25f)
    {
        // A weaker request only extends a running shake: at strength 0.5 with 0.1 s left,
        // ScreenShake(0.2) keeps 0.5 and sets 0.25 s. Once the timer has run out, the new strength
        // replaces the old one.
        shakeStrength = Mathf.Max(strength, shakeTime > 0f ? shakeStrength : 0f);
        shakeTime = Mathf.Max(shakeTime, time);
    }

    public void AddCameraShake(float strength)
    {
        ScreenShake(strength);
    }

    public static void Shake(float strength, Vector3 position, float delay)
    {
        if (_i == null) return;
        // The curve is evaluated at the world distance from the camera to the source; without
        // settings or a curve the full strength is used.
        float falloff = _i.settings != null && _i.settings.proximityShakeFalloff != null ? _i.settings.proximityShakeFalloff.Evaluate(Vector3.Distance(position, _i.transform.position)) : 1f;
        _i.ScreenShake(strength * falloff);
    }

    // A cutscene shot: the camera turns to the shot's transform and tracks it for duration or until CutsceneComplete
    public bool activeCutscene { get { return _currentCutsceneTarget != null; } }

    /// <summary>
    /// Because the shot becomes targetOverride, LateUpdate tracks its position with the usual
    /// pivot, zoom and wall rules.
    /// </summary>
    public void AddCutscene(Transform shot, float duration, float blendIn, float blendOut, bool snapToCameraRotation, Transform rotator)
    {
        // When snapping, the rotator is aligned to the camera before any angles change.
        if (snapToCameraRotation && rotator != null) rotator.rotation = transform.rotation;
        _currentCutsceneTarget = targetOverride = shot;
        _isCutsceneBlockingControls = true;
        // DeltaAngle turns the shot's pitch into a signed angle, so 350 becomes -10 rather than a
        // downward tilt of 350.
        _followPitchYaw = new Vector2(Mathf.DeltaAngle(0f, shot.eulerAngles.x), shot.eulerAngles.y);
        DOVirtual.DelayedCall(duration, () =>
        {
            // The check stops an older timer from ending a newer cutscene that replaced this shot.
            if (_currentCutsceneTarget == shot) CutsceneComplete(true, blendOut);
        });
    }

    public void CutsceneComplete(bool returnControl, float blendOut)
    {
        // This clears targetOverride as well, so tracking falls back to cameraTarget or the
        // player.
        _currentCutsceneTarget = targetOverride = null;
        _isCutsceneBlockingControls = !returnControl;
    }

    public void LookBehind(bool instant)
    {
        Player p = Player.instance;
        if (p == null) return;
        // Copying the player's yaw puts the camera behind the player, looking the way the player
        // faces.
        _followPitchYaw.y = p.transform.eulerAngles.y;
        // An instant call runs an extra LateUpdate pass now; position still moves only by the
        // smoothing factor in that pass.
        if (instant) LateUpdate();
    }

    public void LookAtTarget(Vector3 point, float time, bool keepPitch, bool instant)
    {
        Quaternion look = Quaternion.LookRotation(point - transform.position);
        // Yaw always comes from the direction to the point, and pitch does too unless keepPitch is
        // set; DeltaAngle keeps the pitch signed.
        _followPitchYaw = new Vector2(keepPitch ? _followPitchYaw.x : Mathf.DeltaAngle(0f, look.eulerAngles.x), look.eulerAngles.y);
        if (instant) LateUpdate();
    }

    public void SetRelativeTargetOffset(Vector3 offset, System.Func<bool> until)
    {
        relativeTargetOffset = offset;
        // Each call starts its own wait, and whichever condition becomes true first zeroes the
        // offset.
        StartCoroutine(ResetOffsetWhen(until));
    }

    System.Collections.IEnumerator ResetOffsetWhen(System.Func<bool> until)
    {
        yield return new WaitUntil(until);
        relativeTargetOffset = Vector3.zero;
    }

    public void AdjustYOffset(float y)
    {
        // The bracket recovers the target height plus trackingVerticalOffset, using the last
        // pass's pivot and the current rotation. With a base height of 2 and y of 3, offset.y
        // becomes 1. The pivot then lands exactly at y when pitch is zero, since only pitch
        // changes a rotated height.
        relativeTargetOffset.y = y - (_lastTrackedPosition.y - (Quaternion.Euler(_followPitchYaw.x, _followPitchYaw.y, 0f) * relativeTargetOffset).y);
    }

    // The kelp heart unlock: the camera closes in, the outline glow (vignette volume) comes on and the wave shakes it
    public void UnlockHeartCutscene()
    {
        // Zoom rises toward 0.3 over 0.25 s and begins fading 0.6 s after the call; at one unit
        // per second the camera needs about 0.3 s to reach that zoom.
        EnterSlowZoom2D(0f, 0.3f, 0.25f).Exit(0.6f, 0.25f, false);
    }

    public void UnlockHeartOutlineOn(bool on)
    {
        // The weight switches fully on or off in one frame, with no fade.
        vignettePostProcessing.weight = on ? 1f : 0f;
    }

    public void UnlockHeartWaveIncoming()
    {
        // Merges with any running shake by the rules in ScreenShake.
        ScreenShake(0.5f, 0.3f);
    }
}
