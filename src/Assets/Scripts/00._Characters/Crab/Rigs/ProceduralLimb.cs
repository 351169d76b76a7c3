/*
 * Steps one procedural leg. AttemptStep casts a ray for ground near the rest point and starts a
 * step once the planted contact has drifted past the allowed distance. ApplyStep advances the step
 * over the move time and writes the arced foot position to every leg target. IKUpdate then turns
 * each leg bone toward the foot. SetUp must run first, because it registers the leg, enables it
 * and places every position on the first target. While blend is below 1 a step is under way and no
 * new one starts.
 */
using NaughtyAttributes;
using RootMotion.FinalIK;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public enum OffsetType { OFFSET, ABSOLUTE }

/*
 * Script for final IK automated legs
 */
public class ProceduralLeg : MonoBehaviour {

    [System.Serializable]
    public class ProceduralLegPair {
        public Transform legTarget;
        public Transform legMain;
    }

    /// <summary>
    /// SetUp adds each leg once and OnDestroy removes it. The static constructor makes sure the
    /// list exists before any use.
    /// </summary>
    public static List<ProceduralLeg> allLegs;

    public bool lerping;
    public bool active;
    public bool stayActiveWhenDead;
    [ReadOnly] public ProceduralLegController controller;

    [HideInInspector] public bool grounded;

    [HideInInspector] public GameObject legTarget;
    [HideInInspector] public LimbIK ik;

    [HideInInspector] public Vector3 contactPoint;
    [HideInInspector] public Vector3 endPos;
    [ReadOnly] public int index;
    public string stepSound;

    public RaycastHit hitInfo;

    public ProceduralLegPair[] LegJoints = new ProceduralLegPair[0];
    public Vector2 joints;
    public float legLength = 1f;
    public bool right, lastMovedLeg;
    [ReadOnly] public float blend = 1f; // Progress of the current step; 1 = planted
    [HideInInspector] public Vector3 restPoint, footPos;
    Vector3 startPos;
    int lastAppliedFrame = -1;
    Transform _cachedSelfTransform;

    public Transform cachedSelfTransform
    {
        get
        {
            // Looks up the transform on first access and reuses it afterwards.
            return _cachedSelfTransform != null ? _cachedSelfTransform : _cachedSelfTransform = transform;
        }
    }

    float maxDistance
    {
        get
        {
            // Uses the larger of the controller's side and forward limits. Without a controller it
            // is half the leg length, so a legLength of 1 allows 0.5.
            return controller != null ? Mathf.Max(controller.maxLegDistanceSide, controller.maxLegDistanceForward) : legLength * 0.5f;
        }
    }

    static ProceduralLeg() {
        allLegs = new List<ProceduralLeg>();
    }

    public void SetUp() {
        if (!allLegs.Contains(this)) allLegs.Add(this);
        active = true;
        ik = GetComponent<LimbIK>();
        if (LegJoints.Length > 0) legTarget = LegJoints[0].legTarget.gameObject;
        // With no joint pairs, every position starts at the leg's own position instead.
        restPoint = contactPoint = endPos = startPos = footPos = legTarget != null ? legTarget.transform.position : cachedSelfTransform.position;
        blend = 1f;
    }

    public void OnDestroy() {
        allLegs.Remove(this);
    }

    public void StartStep(Vector3 to) {
        // The step begins from the foot's current drawn position, so an interrupted motion
        // continues without a jump. Setting blend to 0 blocks new steps until ApplyStep brings it
        // back to 1.
        startPos = footPos;
        endPos = to;
        blend = 0f;
        lerping = true;
        lastMovedLeg = true;
    }

    // Looks for ground under the leg's rest point (pushed along the input) and steps there once the foot has drifted too far
    public void AttemptStep(Vector3 input, float radius, float height, bool leaveNoLegs = false, bool autoZeroWhenNoLegs = true) {
        if (!active) return;
        Vector3 up = cachedSelfTransform.up;
        float reach = height + legLength;
        // The ray starts reach above the probe point and runs 2 * reach down, covering reach on
        // both sides. With height 0.5 and legLength 1 it starts 1.5 up and is 3 long. It hits
        // every layer and ignores triggers.
        grounded = Physics.Raycast(restPoint + input * radius + up * reach, -up, out hitInfo, reach * 2f, ~0, QueryTriggerInteraction.Ignore);
        if (grounded) {
            if (blend >= 1f && (hitInfo.point - contactPoint).magnitude > maxDistance) StartStep(hitInfo.point);
        }
        else if (!leaveNoLegs && autoZeroWhenNoLegs && blend >= 1f && (restPoint - contactPoint).sqrMagnitude > 0.0001f) StartStep(restPoint);
    }

    // Moves the foot along its step: an arc of the given height, plus the offset at its top
    public void ApplyStep(float height, Vector3 offset = default, OffsetType offsetType = OffsetType.OFFSET, bool snap = false, bool flat = false, bool useCurve = true) {
        if (!active) return;
        // The frame guard keeps a second call in the same frame from advancing the step twice.
        if (blend < 1f && lastAppliedFrame != Time.frameCount) {
            lastAppliedFrame = Time.frameCount;
            float moveTime = controller != null ? controller.GetMoveTime() : 0.2f;
            // With moveTime 0.2 and deltaTime 0.05, blend rises by 0.25 per frame and lands after
            // 4 frames. Snapping, or a move time of zero or less, finishes the step at once.
            blend = snap || moveTime <= 0f ? 1f : Mathf.Min(1f, blend + Time.deltaTime / moveTime);
        }
        // The curve shapes only the ground-plane progress. The lift below uses raw blend.
        float t = useCurve && controller != null && controller.legMoveCurve != null && controller.legMoveCurve.length > 0 ? controller.legMoveCurve.Evaluate(blend) : blend;
        // The arc is 0 at both ends and 1 at blend 0.5, so the lift peaks mid-step. For example,
        // height 0.3 raises the foot by 0.3 there.
        float arc = Mathf.Sin(blend * Mathf.PI);
        // An OFFSET offset is scaled by the arc, so it fades to nothing once planted. An ABSOLUTE
        // offset stays fully applied even at rest.
        footPos = Vector3.Lerp(startPos, endPos, t) + (flat ? Vector3.zero : cachedSelfTransform.up * arc * height) + (offsetType == OffsetType.OFFSET ? offset * arc : offset);
        // Checking lerping handles the landing once per step. The new contactPoint becomes the
        // base for later drift checks.
        if (blend >= 1f && lerping) {
            lerping = false;
            contactPoint = endPos;
            if (!string.IsNullOrEmpty(stepSound)) RuntimeManager.PlayOneShot(stepSound, contactPoint);
        }
        // Every target receives the same foot position on each call, planted or not.
        foreach (ProceduralLegPair pair in LegJoints)
            if (pair.legTarget != null) pair.legTarget.position = footPos;
    }

    // Starts the next step if the planted foot has drifted from the ground found last; false when the leg has nothing to move
    public bool GetNextStep() {
        // Returns true whenever there are joint pairs, even if the leg is inactive or no step
        // starts.
        if (LegJoints.Length == 0) return false;
        // Relies on the ground hit stored by the last AttemptStep.
        if (active && grounded && blend >= 1f && (hitInfo.point - contactPoint).magnitude > maxDistance) StartStep(hitInfo.point);
        return true;
    }

    // Turns the leg's bone toward its foot
    public void IKUpdate(Vector3 bodyEulerAngles, float weight) {
        if (!active) return;
        // The body's up axis, taken from its Euler angles, sets the bone's roll.
        Vector3 up = Quaternion.Euler(bodyEulerAngles) * Vector3.up;
        foreach (ProceduralLegPair pair in LegJoints) {
            if (pair.legMain == null) continue;
            Vector3 dir = footPos - pair.legMain.position;
            // Near-zero directions are skipped because LookRotation has no defined result for
            // them. A weight of 0 keeps the current rotation and 1 fully faces the foot.
            if (dir.sqrMagnitude > 0.0001f) pair.legMain.rotation = Quaternion.Slerp(pair.legMain.rotation, Quaternion.LookRotation(dir, up), weight);
        }
    }

    // A hit pause holds the IK still
    public void applyHitPauseIK(bool paused) {
        // Does nothing when no LimbIK component was found in SetUp.
        if (ik != null) ik.enabled = !paused;
    }
}
