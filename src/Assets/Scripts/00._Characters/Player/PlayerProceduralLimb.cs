/*
 * Holds the settings and state for one of the player's procedural limbs, possibly a hand. These
 * include a two-bone IK constraint, step timing and height values, a move curve, a reference to
 * another limb, and climbing up vectors. No behavior is defined here.
 */
using NaughtyAttributes;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class PlayerProceduralLimb : MonoBehaviour {

    public Player player;
    [HideInInspector] public GameObject legTarget;

    [HideInInspector] public TwoBoneIKConstraint ik;

    public bool lerping;
    public bool active;
    [HideInInspector] public bool grounded;
    [HideInInspector] public Vector3 contactPoint;
    [HideInInspector] public Vector3 endPos;

    [ReadOnly] public int index;
    public Transform legTargetEndPosTransform;
    public Transform climbFallback;

    #region variables
    public float legLerpDistance;
    public float randomOffset;
    public float moveTime;
    public float legHeight;
    public float overshoot;
    public float afterLerpYield;
    public float maxLerpYieldTime;
    public float timeSinceLastLerp;

    public AnimationCurve legMoveCurve;
    public PlayerProceduralLimb otherLimb;
    [HideInInspector] public bool myTurn;

    public bool isHand;
    public Vector3 climbUp;
    public Vector3 climbPrevUp;
    #endregion

    public RaycastHit hitInfo;
}
