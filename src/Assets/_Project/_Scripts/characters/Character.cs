using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins;
using FMOD;
using FMOD.Studio;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Profiling;
using UnityEngine.Rendering;
using Vector3 = UnityEngine.Vector3;

public class Character : InteractableEntity
{
    #region Static Variables

    public static List<Character> allChars;
    public static List<Character> physicsEnabledChars;
    public PATHFINDINGMODE _pthfd;

    #endregion

    public enum PATHFINDINGMODE
    {
        Default,
        RocketShip,
        Direct
    }

    public enum CHARACTERSTATE
    {
        Normal,
        Stunned,
        Rattled,
        Proned,
        Dead = 99,
        Coop,
        DEFEATED,
        Dispatching,
        Frozen,
        Gibbed,
        Grabbed,
        Poise,
        STUNNED,
        Spearred,
        TRANSITION
    }

    public enum CHARACTERWEIGHT
    {
        Small,
        Medium,
        Large,
        Colossal,
        UltraColossal,
        HEAVY,
        LARGE,
        MEDIUM,
        hard
    }

    #region GET LAYERS

    public const int RAGDOLLLAYER = 15;

    #endregion

    //Serialized Fields
    [ SerializeField, ShowIf ( "serializeWeight" ), BoxGroup ( "Stats" ) ]
    public CHARACTERWEIGHT characterWeight;

    [ HideInInspector ]
    public GroundDetector groundDetector;

    [ HideInInspector ]
    public GroundDetector waterDetector;

    //AI fields

    [ BoxGroup ( "AI" ) ]
    public bool _hasBrain;

    [ ReadOnly ]
    public float aimOffset;

    [ BoxGroup ( "Debug" ) ]
    public bool DEBUG_AI;

    [ ShowIf ( nameof ( DEBUG_AI ) ), BoxGroup ( "Debug" ) ]
    public AIState debugState;

    [ BoxGroup ( "Debug" ) ]
    public bool DEBUGPRINTTHONK;

    [ HideInInspector ]
    public bool forcePathfinding;

    public bool thonking;

    //Attacking fields
    public bool _attacking;
    public bool _chargingAttack;
    public bool _chargingUmamiAttack;

    [ SerializeField, ReadOnly ]
    public float currentLookSmoothRate;

    public bool debugLookVector;
    public Vector3 _lookVector;

    //OPT fields
    [ SerializeField, BoxGroup ( "Culling" ) ]
    public bool neverCull;

    [ BoxGroup ( "Culling" ) ]
    public float cullDistanceMultiplier;

    [ Range ( 0, 1 ), BoxGroup ( "Culling" ) ]
    public float platformSpecificCullRatio;

    [ HideInInspector ]
    public Vector3 viewForward;

    public AIState[] aiStates;
    public AIState _currentAIState;

    [ ReadOnly, SerializeField, BoxGroup ( "Hitboxes" ) ]
    public StaticHitbox[] hitboxes;

    public Rigidbody[] ragdolls;
    [ BoxGroup ( "AI" ) ] public AIState p_startingState;
    [ BoxGroup ( "AI" ) ] public AIState p_defaultState;
    [ BoxGroup ( "AI" ) ] public AIState p_idleState;
    public string displayName;
    public float _miniStunTime;

    [ HideInInspector ]
    public Vector3 pathfindingTarget;

    [ ReadOnly, BoxGroup ( "ReadOnly" ) ]
    public CharacterAttackBehavior currentAttackBehavior;

    [ BoxGroup ( "ReadOnly" ), HideInInspector ]
    public int currentStunID;

    public bool _pathfinding;
    public CHARACTERSTATE _state;

    [ ReadOnly, BoxGroup ( "ReadOnly" ) ]
    public Entity grabbedEntity;

    public LedgeDetector ledgeDetector;
    public float lastRaycasted;
    public bool raycastGroundResult;

    #region Lunge Support

    [ HideInInspector ]
    public bool onMagnet;

    [ HideInInspector ]
    public bool climbing;

    public float currentLungeDistance;
    public Vector3 currentLungeVector;
    public Quaternion currentLungeRotation;

    public bool lungeBlocked;
    public Vector3 previousLungePosition;
    public Vector3 previousLungeForward;

    public bool wasLunging;
    [ BoxGroup ( "References" ) ] public Transform lungeTransform;

    public bool _hasLungeTransform;
    public bool _checkedForLungeTransform;
    public GameObject _cachedLungeTransformGameObject;

    public Vector3 lungeTargetPosition;
    public Vector3 lungeDirection;

    #endregion

    public bool startedThonk;

    [ SerializeField, ReadOnly ]
    public float dragXZ;

    public float dragY;

    public RaycastHit raycastHit;

    [ HideInInspector ]
    public float stunEndTime;

    public float lastStunned;
    public bool _stunned;
    public bool _electrocuted;

    public Coroutine downCoroutine;

    public IEnumerator flippedRoutine;

    [ ReadOnly ]
    public DispatchInteractable dispatch;

    public Transform releaseTransform;
    public float proneTimer;
    public float lastKnocked;
    public bool willRewindVelocity;

    #region Enemy Scaling

    public bool scalerInitialized;
    public EnemyScaler _scaler;

    #endregion
}
