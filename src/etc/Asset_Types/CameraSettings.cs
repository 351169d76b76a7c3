/*
 * Camera tuning values stored as an asset, laid out in inspector boxes for basic tracking, focus,
 * grappling, screenshake and cutscenes. The class has no behavior of its own: a set of properties
 * exposes some fields under other names and reads or writes them directly, and two read-only
 * properties split one focus slider into complementary angle and distance weights.
 * FormerlySerializedAs attributes let assets saved under older field names keep their values.
 */
using System;
using DG.Tweening;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine.Serialization;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Settings Files/Camera Settings")]
public class CameraSettings : ScriptableObject
{
	/// <summary>
	/// The Obsolete attributes on the mouse multipliers spell out this same text literally instead
	/// of referring to this constant.
	/// </summary>
	public const string ObsoleteTooltip = "Field is obsolete and no longer used in code.";

	public enum NudgeOffsetCompensation
	{
		None,
		ScaleDown,
		RotateAway
	}
	
	/// <summary>
	/// BoxGroup draws every field tagged with the same group string inside one box, so these
	/// constants must match exactly across fields.
	/// </summary>
	public const string BasicTrackingGroup = "Basic Tracking";
	
	/// <summary>
	/// HideInInspector keeps this public field serialized but not shown, so its stored value can
	/// only be changed from code or in the asset file.
	/// </summary>
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	[HideInInspector]
	public float rotateLerpSpeed;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	[HideInInspector]
	public float heightSnappingDistance;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	[HideInInspector]
	public float negativeHeightSnappingDistance;
	
	/// <summary>
	/// Range only limits the inspector slider; code may still assign any value.
	/// </summary>
	[BoxGroup(BasicTrackingGroup), Range(-3, 3)]
	public float trackingVerticalOffset;

	[BoxGroup(BasicTrackingGroup), Tooltip("Whether to force the tracked player position to snap to the current ground height. Ensures tracked position never embeds in level geometry, but might be causing jitter on slopes..."), ]
	public bool snapToGroundHeight;

	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public AnimationCurve TrackingLerpSpeedJumpingCurve;

	/// <summary>
	/// Assets saved while this was named maxYAngle load into it; without the attribute those values
	/// would load as zero.
	/// </summary>
	[BoxGroup(BasicTrackingGroup), FormerlySerializedAs("maxYAngle")]
	public float maxLookUpAngle;

	[BoxGroup(BasicTrackingGroup), Tooltip("Whether to bump the camera to the side slightly when player pushes camera into ground (for more attractive framing of Kril against the environment)")]
	public bool applyAestheticOffset;
	
	[BoxGroup(BasicTrackingGroup)]
	public float aestheticOffsetStartAngle;
	
	[BoxGroup(BasicTrackingGroup)]
	public float aestheticOffsetEndAngle;
	
	[BoxGroup(BasicTrackingGroup)]
	public Vector3 aestheticOffset;
	
	[BoxGroup(BasicTrackingGroup)]
	public float maxLookDownAngle;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public float autoRotateRate;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public float autoRotateIncreaseRate;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public float maxAutoTiltRate;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public float autoTiltIncreaseRate;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public float tiltGroundNormalMultiplier;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public float autoRotateIncreaseRateClimbing;
	
	[BoxGroup(BasicTrackingGroup), ReadOnly]
	public float terrainAvoidanceRadius;

	/// <summary>
	/// Range clamps only inspector edits; DollyInOutAccelerationTime writes this field with no
	/// clamp.
	/// </summary>
	[BoxGroup(BasicTrackingGroup), SerializeField, Range( 0.01f, 1 ), Tooltip("How quickly extra zoom offset is applied to cameras when the value changes.")]
	public float verticalOffsetSpeed;
	
	[BoxGroup(BasicTrackingGroup), SerializeField, Range( 1, 30 )]
	public float maxZoom;
	
	/// <summary>
	/// Marked obsolete and hidden, yet BaseYawGain still reads and writes it, as BasePitchGain does
	/// for the pitch multiplier below.
	/// </summary>
	[BoxGroup(BasicTrackingGroup), SerializeField, ObsoleteAttribute("Field is obsolete and no longer used in code."), HideInInspector, Tooltip("Base scaling factor applied to all camera yaw inputs, before player sensitivity is added.")]
	public float mouseYawMultiplier;
	
	[BoxGroup(BasicTrackingGroup), SerializeField, ObsoleteAttribute("Field is obsolete and no longer used in code."), HideInInspector, Tooltip("Base scaling factor applied to all camera yaw inputs, before player sensitivity is added.")]
	public float mousePitchMultiplier;

	/// <summary>
	/// Assets saved with reCenteringTime keep their value, and the slider caps the manual recenter
	/// at one second.
	/// </summary>
	[BoxGroup(BasicTrackingGroup), Range(0.0f, 1.0f), FormerlySerializedAs("reCenteringTime"), Tooltip( "Time in seconds it takes the player follow camera to snap behind the player when focus button is pressed." )]
	public float manualReCenterTime;

	/// <summary>
	/// DOTween easing type for the manual recenter.
	/// </summary>
	[BoxGroup(BasicTrackingGroup)]
	public DG.Tweening.Ease manualRecenterEase;

	/// <summary>
	/// Without a BoxGroup attribute this field is drawn outside the Basic Tracking box.
	/// </summary>
	[Tooltip( "Time in seconds it takes the player follow camera to snap behind the player when requested in code." )]
	public float quickReCenterTime;
	
	[BoxGroup(BasicTrackingGroup), SerializeField, Min(0f)]
	public float followSmoothDamping;
	
	/// <summary>
	/// Min keeps inspector values at or above 0.01; TrackingMaxRotationSpeed reads and writes this
	/// field.
	/// </summary>
	[BoxGroup(BasicTrackingGroup), SerializeField, Min(0.01f)]
	public float followSleepThreshold;
	
	public const string FocusGroup = "Focus";
	
	[BoxGroup(FocusGroup)]
	public float maxFocusDistance;
	
	[BoxGroup(FocusGroup)]
	public float maxFocusDistanceInitial;

	[BoxGroup(FocusGroup)]
	public Vector3 focusAimTransformOffset;

	[BoxGroup(FocusGroup), HideInInspector]
	public LayerMask focusTargetLayers;
	
	[BoxGroup(FocusGroup)]
	public bool useFocusOverrides;

	[BoxGroup(FocusGroup), Range(0, 1), Tooltip("Adjusts focus position by the weighted average between focus position and ground. A weight of 0 to use only the Focus Position. 1 always put the focus position on the ground."), FormerlySerializedAs("experimentalFocusAimCorrection")]
	public float focusAimGroundWeight;
	
	[BoxGroup(FocusGroup), Range(1, 500)]
	public float focusNewTargetPickingRadius;
	
	/// <summary>
	/// Split into focusDistanceWeight and its complement focusAngleWeight; 0.3 gives distance 0.3
	/// and angle 0.7.
	/// </summary>
	[BoxGroup(FocusGroup), Range(0, 1), Tooltip("For assigning priority score to focus targets. Fully left only considers angle, fully right only considers distance.")]
	public float focusAngleDistanceWeighting;

	[BoxGroup(FocusGroup)]
	public Vector2 focusTiltMinMax;

	[BoxGroup(FocusGroup), Tooltip("If a dispatch animation kills the Enemy, do we allow the camera to check for an auto-lock on a new target. Made toggleable because it makes the camera behave kind of goofy, imo.")]
	public bool allowAutoLockAfterDispatch;
	
	/// <summary>
	/// An integer count of searches per second, held between 1 and 30 in the inspector.
	/// </summary>
	[BoxGroup(FocusGroup), Range(1, 30), Tooltip("Maximum number of times Focus camera is allowed to search for valid targets, per second.")]
	public int focusSearchFrequency;
	
	[BoxGroup(FocusGroup), Range(0, 20), Tooltip("How many seconds we wait after a focus target goes invalid before dumping it.")]
	public float focusInvalidTimeCutoff;
	
	[BoxGroup(FocusGroup), Range(0, 5), Tooltip("How many seconds do we let focus linger on a dead target before dumping it.")]
	public float focusDeadLingerTime;
	
	public const string GrapplingGroup = "Grappling";
	
	[BoxGroup( GrapplingGroup ), Range( -90, 90 ), Tooltip( "How many degrees to tilt the camera down after grappling so the player can see where they're going." )]
	public float downTiltAfterGrapple;
	
	[BoxGroup( GrapplingGroup ), Range( 0.01f, 3f ), Tooltip( "How long it takes to do the down-tilt once activated" )]
	public float postGrappleAdjustmentTime;

	[BoxGroup( GrapplingGroup ), Tooltip( "Whether we use the juicy grapple camera for grabbing boring stuff like shells and non-fishable enemies." )]
	public bool juiceItemYanks;
	
	public const string ScreenshakeGroup = "Screenshake";
	
	[BoxGroup(ScreenshakeGroup)]
	public float shakeMultiplier;
	
	[BoxGroup(ScreenshakeGroup)]
	public AnimationCurve proximityShakeFalloff;
	
	[BoxGroup(ScreenshakeGroup), FormerlySerializedAs("impactZoomScale")]
	public float impactShakePower;
	
	[BoxGroup(ScreenshakeGroup), Tooltip( "Base duration for impact shake to reach peak distance (scaled by zoom value)" )]
	public float impactShakeAttack;
	
	[BoxGroup(ScreenshakeGroup), SerializeField]
	public AnimationCurve impactShakeAttackCurve;
	
	[BoxGroup(ScreenshakeGroup), Range(0, 3), SerializeField]
	public float impactShakeReleaseTime;
	
	[BoxGroup(ScreenshakeGroup), SerializeField]
	public AnimationCurve impactShakeReleaseCurve;
	
	public const string CutscenesGroup = "Cutscenes";
	
	[BoxGroup(CutscenesGroup), Range(.2f, 2), SerializeField, Tooltip("The damping value to use in cutscenes when SmoothFollow is true")]
	public float cutsceneSmoothFollowDamping;

	[BoxGroup(CutscenesGroup)]
	public Vector3 defaultChatterOffsetPosition;
	
	[BoxGroup(CutscenesGroup)]
	public Vector3 defaultChatterOffsetEulerAngles;

	[BoxGroup(CutscenesGroup), Range(0, 2), Tooltip("How long to linger once dispatch animation finishes.")]
	public float dispatchSleepTime;
	
	[BoxGroup(CutscenesGroup)]
	public Vector3 dispatchOffset;
	
	/// <summary>
	/// These properties alias serialized fields under different names, so a write changes the asset
	/// itself and every object holding it sees the new value.
	/// </summary>
	public float DollyInOutAccelerationTime
	{
		get { return verticalOffsetSpeed; }
		set { verticalOffsetSpeed = value; }
	}

	public float DollyInOutMaxSpeed
	{
		get { return maxZoom; }
		set { maxZoom = value; }
	}

	public float BaseYawGain
	{
		get { return mouseYawMultiplier; }
		set { mouseYawMultiplier = value; }
	}

	public float BasePitchGain
	{
		get { return mousePitchMultiplier; }
		set { mousePitchMultiplier = value; }
	}

	/// <summary>
	/// Maps to followSmoothDamping, which the inspector keeps at zero or more.
	/// </summary>
	public float TrackingSmoothingTime
	{
		get { return followSmoothDamping; }
		set { followSmoothDamping = value; }
	}

	/// <summary>
	/// Backed by followSleepThreshold, whose inspector minimum is 0.01.
	/// </summary>
	public float TrackingMaxRotationSpeed
	{
		get { return followSleepThreshold; }
		set { followSleepThreshold = value; }
	}

	public float focusDistanceWeight
	{
		get
		{
			return focusAngleDistanceWeighting;
		}
	}
	/// <summary>
	/// Complement of focusDistanceWeight, so the two always sum to 1; with the slider in 0..1 both
	/// stay in that range.
	/// </summary>
	public float focusAngleWeight
	{
		get
		{
			return 1f - focusAngleDistanceWeighting;
		}
	}

	/// <summary>
	/// The setter skips the 0.2 to 2 range the inspector enforces.
	/// </summary>
	public float CutsceneSmoothFollowDamping
	{
		get { return cutsceneSmoothFollowDamping; }
		set { cutsceneSmoothFollowDamping = value; }
	}

}
