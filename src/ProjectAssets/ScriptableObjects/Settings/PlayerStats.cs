/*
 * A Unity ScriptableObject asset that holds the player's tuning values, grouped under collapsible
 * inspector headers: movement, dodging, jumping, blocking, gliding, rolling, combat, spear, status
 * effects, unlockables, stat scaling, stowaways and assist mode. It also holds a few mutable
 * fields (shell state, confusion state, hammer count and input mode) that code writes at runtime,
 * so every object pointing at the same asset sees the same values. Two small queries read those
 * fields: one picks a knockback threshold for a shell weight, and one reports the input mode. Four
 * serializable structs nest grouped values inside the asset, each with a positional constructor
 * for code that builds one directly.
 */
using Dreamteck.Splines;
using FMODUnity;
using NaughtyAttributes;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using static System.TimeZoneInfo;
using static UnityEngine.ParticleSystem;

/// <summary>
/// The menu attribute lets designers create instances from the asset Create menu under this path;
/// each created asset carries its own copy of every field below.
/// </summary>
[CreateAssetMenu(menuName = "Game Data/Settings Files/Player Stats")]
public class PlayerStats : ScriptableObject
{
    /// <summary>
    /// Being a public static delegate field rather than an event, it belongs to the class and not
    /// to any one asset, and any code may invoke it or overwrite it with plain assignment, which
    /// drops every handler added with +=.
    /// </summary>
    public static System.Action playerStatsUpdated;
    /// <summary>
    /// Foldout from NaughtyAttributes only changes how the inspector draws the field; it has no
    /// effect on serialization or on runtime values.
    /// </summary>
    [Foldout("Basic Movement")] public float walkAccelerationRate;
    [Foldout("Basic Movement")] public float walkAccelerationRateAir;
    [Foldout("Basic Movement")] public float walkAccelerationRateBackwards;
    [Foldout("Basic Movement")] public float walkAccelerationRateDrinking;
    [Foldout("Basic Movement")] public float walkAccelerationRateSludgeMultiplier;
    [Foldout("Basic Movement")] public float walkAccelerationRateFocusSide;
    [Foldout("Basic Movement")] public float maxAirControlVelocity;
    [Foldout("Basic Movement")] public float climbForce;
    [Foldout("Basic Movement")] public float clingForce;
    [Foldout("Basic Movement")] public float climbDrag;
    [Foldout("Basic Movement")] public float climbBoostForce;
    [Foldout("Basic Movement")] public AnimationCurve slopeHelperCurve;

    [Foldout("Basic Movement")] public AnimationCurve walkStartupCurve;
    [Foldout("Basic Movement")] public bool walkStartupBoostEnabled;

    [Foldout("Basic Movement")] public float velocityHardCap;
    [Foldout("Basic Movement")] public float airDrag;
    [Foldout("Basic Movement")] public float airDragStunned;
    [Foldout("Basic Movement")] public float airDragStunnedVelocityThreshold;
    [Foldout("Basic Movement")] public float groundDragStatic;
    [Foldout("Basic Movement")] public float groundDragMoving;
    [Foldout("Basic Movement")] public float stunnedDrag;
    [Foldout("Basic Movement")] public float runSpeedAnimParam;
    [Foldout("Basic Movement")] public PhysicMaterial frictionlessMaterial;
    [Foldout("Basic Movement")] public PhysicMaterial frictionMaterial;
    [Foldout("Basic Movement")] public float gravity;
    [Foldout("Basic Movement")] public float blockAccelerationMultiplier;

    [Foldout("Sprinting")] public float sprintStartupTime;
    [Foldout("Sprinting")] public float sprintEndTime;
    [Foldout("Sprinting")] public float sprintAccelerationRate;

    [Foldout("Dodging")] public float initDodgeSpeedFast;
    [Foldout("Dodging")] public float initDodgeSpeedMed;
    [Foldout("Dodging")] public float initDodgeSpeedSlow;
    [Foldout("Dodging")] public float initDodgeSpeedAir;
    [Foldout("Dodging")] public float dodgeForce;
    [Foldout("Dodging")] public float airDodgeForce;
    [Foldout("Dodging")] public float dodgeCooldown;
    [Foldout("Dodging")] public float dodgeInputTime;
    [Foldout("Dodging")] public float dodgeDrag;
    [Foldout("Dodging")] public float airDodgeDrag;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeForceTimeFast;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeForceTimeMed;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeForceTimeSlow;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeForceTimeAir;

    [Foldout("Dodging")][ShowFixedFrames] public float dodgeInputLockTimeFast;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeInputLockTimeMed;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeInputLockTimeSlow;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeInputLockTimeAir;
    [Foldout("Dodging")][ShowFixedFrames] public float dodgeMinActionBufferTime;
    [Foldout("Dodging")] public int dodgeInvincibilityFramesLight;
    [Foldout("Dodging")] public int dodgeInvincibilityFramesMed;
    [Foldout("Dodging")] public int dodgeInvincibilityFramesHeavy;
    [Foldout("Dodging")] public int dodgeCliffFrames;
    [Foldout("Dodging")] public float dodgeCliffRaycastDistance;
    [Foldout("Dodging")] public float dodgeCliffHeight;
    [Foldout("Dodging")] public float airDodgeUpwardForce;

    /// <summary>
    /// These carry the same "Basic Movement" header as the fields near the top, so the inspector
    /// shows them inside that group even though they are declared further down.
    /// </summary>
    [Foldout("Basic Movement")] public float maxSlopeWalkAngle;
    [Foldout("Basic Movement")] public float autoExitSprintSpeed;

    [Foldout("Basic Movement")] public float viewLerpRateWalking;
    [Foldout("Basic Movement")] public float viewLerpRateSprinting;
    [Foldout("Basic Movement")] public float mouseSensitivity;
    [Foldout("Basic Movement")] public float controllerSensitivity;
    [Foldout("Basic Movement")] public float throwAimSensitivityMultiplier;
    [Foldout("Basic Movement")] public float focusThrowAimSensitivityMultiplier;

    [Foldout("Jumping")] public float jumpForce;
    [Foldout("Jumping")] public float timeBetwenJumps;
    [Foldout("Jumping")][ShowFixedFrames] public float longJumpTimeMin;
    [Foldout("Jumping")][ShowFixedFrames] public float longJumpTimeMax;
    [Foldout("Jumping")] public float shortHopGravity;
    [Foldout("Jumping")] public float flutterJumpVelocityThreshold;
    [Foldout("Jumping")] public float wallJumpForce;
    [Foldout("Jumping")] public float airAttackJumpVelocity;
    [Foldout("Jumping")] public float airAttackXZForce;
    [Foldout("Jumping")] public float slapstickRegainControlHeightDifference;

    [Foldout("Basic Movement")] public float coyoteTime;

    [Foldout("Blocking")] public float blockCooldown;
    [Foldout("Blocking")] public float minUnblockTime;
    [Foldout("Blocking")] public float parryWindow;
    [Foldout("Blocking")] public float parryInvincibility;
    [Foldout("Blocking")] public float blockDrag;
    [Foldout("Blocking")] public float rattleTimeDefault;
    [Foldout("Blocking")] public float rattleTimeHeavy;

    [Foldout("Blocking")] public float defaultShellReduction;


    [Foldout("Blocking")] public AnimationCurve rattleDragCurve;

    [Foldout("Blocking")] public float knockbackThresholdLight;
    [Foldout("Blocking")] public float knockbackThresholdMed;
    [Foldout("Blocking")] public float knockbackThresholdHeavy;

    /// <summary>
    /// NoInlining asks the JIT never to inline this method; it does not change what the method
    /// returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetKnockbackThresholdFromShellWeight(ShellStats.WEIGHT weight)
    {
        // A direct lookup from weight to one of the three thresholds above; Medium, for example,
        // returns knockbackThresholdMed.
        switch(weight)
        {
            case ShellStats.WEIGHT.Light:
                return knockbackThresholdLight;
            case ShellStats.WEIGHT.Medium:
                return knockbackThresholdMed;
            case ShellStats.WEIGHT.Heavy:
                return knockbackThresholdHeavy;
        }
        // Any weight value outside the three listed cases, such as an out-of-range cast, falls
        // through to 0 rather than throwing.
        return 0;
    }

    [Foldout("Gliding")] public float glideDrag;
    [Foldout("Gliding")] public float minGlideHeight;
    /// <summary>
    /// Both fields are declared on one line; the initializers 10 and -20 are only defaults for a
    /// new or reset asset, and values saved in the asset override them. The fall-speed default is
    /// negative.
    /// </summary>
    [Foldout("Gliding")] public float maxGlideHeight = 10, maximumFallSpeed = -20;
    [Foldout("Gliding")] public float glideTime;
    [Foldout("Gliding")] public float glideStartupCost;
    [Foldout("Gliding")] public AnimationCurve glideCurve;

    [Foldout("Rolling")] public float additionalRollForce;
    [Foldout("Rolling")] public float rollSteerSpeed;
    [Foldout("Rolling")] public float powerRollSpeedThreshhold;
    [Foldout("Rolling")] public float autoExitRollSpeed;
    [Foldout("Rolling")] public float autoExitRollTime;
    [Foldout("Rolling")] public float exitRollHopForce;
    [Foldout("Rolling")] public float rolloutVelocity;
    [Foldout("Rolling")] public Vector2 rollDamageSpeedMinMax;
    [Foldout("Rolling")] public Vector2 rollDamageMinMax;
    [Foldout("Rolling")] public float minSpeedModeVelo;
    [Foldout("Rolling")] public float maxSpeedModeExitVelo;

    [Foldout("Combat")] public float damagedIFrames;

    /// <summary>
    /// The array lengths are set in the asset and may be zero; this class does no bounds checking,
    /// so any index is checked only by the code that reads it.
    /// </summary>
    [Foldout("Combat")] public float[] flaskHealAmount;
    [Foldout("Combat")] public float[] atkFromForkUpgrade;
    [Foldout("Combat")] public float[] vitFromBloodstar;

    [Foldout("Combat")] public LayerMask autoAimMask;
    [Foldout("Combat")] public float maxAutoAimAngle;
    [Foldout("Combat")] public float maxAutoAimDistance;
    [Foldout("Combat")] public float maxDashAutoAimDistance;

    [Foldout("Basic Movement")] public AnimationCurve stunDragCurve;
    [Foldout("Umami")] public int startingUmami;

    [Foldout("Umami")] public int umamiCostFishing;
    [Foldout("Umami")] public float umamiRegenOnHit;

    /// <summary>
    /// These are int arrays, unlike the float arrays above; their lengths also come only from the
    /// asset.
    /// </summary>
    [Foldout("Combat")] public int[] flaskCount;
    [Foldout("Combat")] public int[] maxBarbedHookCarry;

    [Foldout("Interact")] public float shellSwapInputLockTime;
    [Foldout("Interact")] public float interactHoldTime;

    [Foldout("Spear")] public float throwChargeTime;
    [Foldout("Spear")] public float throwCooldown;
    [Foldout("Spear")] public PlayerSpear spear;
    [Foldout("Spear")] public GameObject fakeSpear;
    [Foldout("Spear")] public LayerMask spearHitMask;
    [Foldout("Spear")] public float maxSpearRange;
    [Foldout("Spear")] public float spearTargetingRadius;
    [Foldout("Spear")] public float maxSpearAngle;
    [Foldout("Spear")] public float grappleTime;
    [Foldout("Spear")] public AnimationCurve grappleTravelCurve;
    [Foldout("Spear")] public AnimationCurve grapplePointSwingCurve;
    [Foldout("Spear")] public float grapplePointLaunchSpeed;
    [Foldout("Spear")] public float minGrapplePointDescent;
    [Foldout("Spear")] public float maxGrapplePointVerticalTargetingDistance;

    [Foldout("Combat")] public Vector2 enemyLandBumpForce;
    [Foldout("Combat")] public float bubbleLandBumpForce;
    [Foldout("Combat")] public float enemyLandSlipForce;
    [Foldout("Combat")] public float bubbleLandForwardForce;

    [Foldout("Status Effects")] public float fearDecaySpeed;
    [Foldout("Status Effects")] public float fearDecayCooldown;
    [Foldout("Status Effects")] public float gunkDecaySpeed;
    [Foldout("Status Effects")] public float gunkDecayCooldown;
    [Foldout("Status Effects")] public float venomDecaySpeed;
    [Foldout("Status Effects")] public float venomDecayCooldown;
    [Foldout("Status Effects")] public float hypnosisDecaySpeed;
    [Foldout("Status Effects")] public float hypnosisDecayCooldown;
    [Foldout("Status Effects")] public float scourDecaySpeed;
    [Foldout("Status Effects")] public float scourDecayCooldown;
    [Foldout("Status Effects")] public float bleachDecaySpeed;
    [Foldout("Status Effects")] public float bleachDecayCooldown;


    [Foldout("Additional prefabs")] public Explosion electrocuteAOEPrefab;
    [Foldout("Additional prefabs")] public Explosion explosionAOEPrefab;
    [Foldout("Additional prefabs")] public Explosion bubblyAOEPrefab;
    [Foldout("Additional prefabs")] public Explosion frozenAOEPrefab;
    [Foldout("Additional prefabs")] public Explosion shellshockPrefab;

    [Foldout("Environment Interactions")] public float cliffDamagePercentage;

    [Foldout("Unlockables Stats")] public StepbackDodgeStats stepbackDodgeStats;
    [Foldout("Unlockables Stats")] public DamageBuffOnHitStats damageBuffOnHit;
    [Foldout("Unlockables Stats")] public SelfRepairStats selfRepairStats;
    [Foldout("Unlockables Stats")] public float corpseEatRegen;
    [Foldout("Unlockables Stats")] public float riposteRegen;
    [Foldout("Unlockables Stats")] public int addItemDropChance;
    [Foldout("Unlockables Stats")] public float oneWithNatureAtkSpeedBuff;
    [Foldout("Unlockables Stats")] public float oneWithNatureWalkSpeedBuff;
    [Foldout("Unlockables Stats")] public float oneWithNatureDodgeSpeedBuff;

    [Foldout("Unlockables Stats")] public float hydroSpeedBuff;

    [Foldout("Unlockables Stats")] public float elusivePreyDuration;

    [Foldout("Unlockables Stats")] public float decoyDuration;

    [Foldout("Wavebreaker")] public float wb_umamiCost;
    [Foldout("Wavebreaker")] public float wb_baseDamage;

    [Foldout("Unlockables Stats")] public int msgPerUmamiTraining;
    [Foldout("Dispatch")] public float dispatch_Damage;

    [Foldout("Etc")] public float idleTimerLimit;

    /// <summary>
    /// A nested serializable struct, so its five scale values are edited inline in the inspector
    /// and saved as part of this asset.
    /// </summary>
    [Foldout("StatBlockValues")] public StatBlockScaleValues statBlockValues;

    /// <summary>
    /// Both reductions default to 10 for a new asset; a saved value takes precedence.
    /// </summary>
    [Foldout("StatBlockValues")] public float resHammerReduction = 10f;
    [Foldout("StatBlockValues")] public float resAfflictionReduction = 10f;

    /// <summary>
    /// These counts, like the weight costs below, are array entries whose length is fixed only in
    /// the asset.
    /// </summary>
    [Foldout("Stowaways")] public int[] stowawayCarryLimit;

    [Foldout("Stowaways")] public int stowawayTrainingBaseCost;

    [Foldout("Stowaways")] public int[] stowawayWeightCost;

    [Foldout("AssistMode")] public float[] noneSomeLots;

    [Foldout("AssistMode")] public int assistInvincibilityFrames;
    [Foldout("AssistMode")] public float assistParryWindow;

    // The state a shell ability leaves the player in (TechHolder)
    public enum ShellState { Normal, Fusion, Frenzy, Shatter, Bulwark, Juggernaut, Bandana, Citadel, OriginalSpectral }
    /// <summary>
    /// A second state enum alongside ShellState, stored in confusionState below.
    /// </summary>
    public enum ConfusionState { Normal, Confused, ImMixedUp }
    /// <summary>
    /// The fields under this header are written while the game runs; since they live on a shared
    /// asset, a change made through one reference is seen through all of them, and in the editor
    /// such changes stay in the asset after play mode ends.
    /// </summary>
    [Foldout("Shell State")] public ShellState shellState;
    [Foldout("Shell State")] public ConfusionState confusionState;
    [Foldout("Shell State")] public bool confusionRid, confusionRecently;
    [Foldout("Shell State")] public int hammerCount;
    // 1: mouse and keyboard, 2: gamepad
    [Foldout("Shell State")] public int mouseState;

    /// <summary>
    /// Only the value 1 counts as mouse and keyboard; 2, and the default 0 before anything sets the
    /// field, both return false.
    /// </summary>
    public bool IsMouseAndKeyboard()
    {
        return mouseState == 1;
    }
}

/// <summary>
/// Serializable lets Unity save this struct inline wherever it is used as a field, as
/// statBlockValues is above.
/// </summary>
[System.Serializable]
public struct StatBlockScaleValues
{
    /// <summary>
    /// Five scale factors, one for each stat named in the field prefix.
    /// </summary>
    public float VITScale, DEFScale, ATKScale, MSGScale, RESScale;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public StatBlockScaleValues(float v, float d, float a, float m, float r)
    {
        // Parameters map by position, v, d, a, m, r to VIT, DEF, ATK, MSG, RES; all five are
        // floats, so swapped arguments still compile.
        VITScale = v;
        DEFScale = d;
        ATKScale = a;
        MSGScale = m;
        RESScale = r;
    }
}

/// <summary>
/// Holds one set of dodge values that line up with the per-weight dodge fields of PlayerStats
/// (invincibility frames, input lock time, force time, initial speed), plus one extra window field.
/// </summary>
[Serializable]
public struct StepbackDodgeStats
{
    public int dodgeInvincibilityFrames;
    public float dodgeInputLockTime;
    public float dodgeForceTime;
    public float initDodgeSpeed;
    public float ebbAndFlowProcWindow;

    /// <summary>
    /// Unity's serializer writes the fields directly when it loads an asset, so this constructor
    /// matters only to code that builds a value itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StepbackDodgeStats(int a, float b, float c, float d, float e)
    {
        // The first argument is the only int; the four floats that follow are assigned in
        // declaration order, so swapping two of them still compiles.
        dodgeInvincibilityFrames = a;
        dodgeInputLockTime = b;
        dodgeForceTime = c;
        initDodgeSpeed = d;
        ebbAndFlowProcWindow = e;
    }
};

/// <summary>
/// Three floats saved inline in the asset under the unlockables header.
/// </summary>
[Serializable]
public struct DamageBuffOnHitStats
{
    public float amount;
    public float limit;
    public float decayTime;

    /// <summary>
    /// Arguments a, b, c fill amount, limit and decayTime in that order; all three are floats, so a
    /// misordered call still compiles.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DamageBuffOnHitStats(float a, float b, float c)
    {
        amount = a;
        limit = b;
        decayTime = c;
    }
};

/// <summary>
/// Five values saved inline in the asset; decayPerSec is the only whole-number field.
/// </summary>
[Serializable]
public struct SelfRepairStats
{
    public int decayPerSec;
    public float decayTimer;
    public float chipDamageRatio;
    public float damageToRepairRatio;
    public float damagingAddToDecayTimer;

    /// <summary>
    /// The int goes first; the four floats fill decayTimer, chipDamageRatio, damageToRepairRatio
    /// and damagingAddToDecayTimer in declaration order.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SelfRepairStats(int a, float b, float c, float d, float e)
    {
        decayPerSec = a;
        decayTimer = b;
        chipDamageRatio = c;
        damageToRepairRatio = d;
        damagingAddToDecayTimer = e;
    }
};
