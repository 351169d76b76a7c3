/*
 * Animates a character's legs procedurally. Each controller joins a static list. A static
 * late-update pass measures how far the controller moved and turned since the last pass, then
 * steps the legs, runs their IK and tilts the body. SetUp builds one ProceduralLeg per child of
 * the two leg parents, each with its own target object. UpdateLegRoutine runs one pass each time
 * fixedUpdatePassed is true, then clears the flag. While hitPauseActive is true, stepping and body
 * sway are frozen and the body's local rotation is zeroed.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using FMODUnity;

public partial class ProceduralLegController : MonoBehaviour
{
    /// <summary>
    /// Awake adds each controller and OnEnable adds it only if it is absent, so the two never list
    /// a controller twice; OnDisable removes it, and the static update methods loop over this list.
    /// </summary>
    public static List<ProceduralLegController> LegControllers = new List<ProceduralLegController>();

    [BoxGroup("Controls")]
    public bool active, debugActive, debugInActive;
    [BoxGroup("Controls")]
    public float proceduralLegWeight, bodyWeight;
    [HideInInspector]
    public float deadLegWeight;
    /// <summary>
    /// moveWhileStunned lets UpdateLegRoutine step while character.stunned is true;
    /// updateWhileStunned lets LateUpdateAllControllers decay the punt and refresh angular velocity
    /// while stunned, and it also turns off the small-yaw squaring there.
    /// </summary>
    [BoxGroup("Controls")]
    public bool moveWhileStunned, updateWhileStunned;

    [BoxGroup("References")]
    public Character character;
    [BoxGroup("References")]
    public Transform
        body,
        bodyVFX;

    /// <summary>
    /// SetUp reads index 0 as the left side and index 1 as the right side, so it needs at least two
    /// entries; each child becomes the legMain of one leg.
    /// </summary>
    [BoxGroup("References")]
    public Transform[] legParents;
    [BoxGroup("References")]
    public ProceduralLeg[] legsLeft;
    [BoxGroup("References")]
    public ProceduralLeg[] legsRight;

    [BoxGroup("Leg Timings")]
    [Label("Leg Move Time")]
    public float moveTime;
    [BoxGroup("Leg Timings")]
    [Label("Time between movements based on velocity")]
    public float moveTimeOffset;

    [BoxGroup("Leg Spacings")]
    public float randomOffset;
    /// <summary>
    /// GetOvershoot scales overshoot by velocity and caps the result at maxOvershoot;
    /// GetAngularOvershoot uses the same cap.
    /// </summary>
    [BoxGroup("Leg Spacings")]
    public float overshoot;
    [BoxGroup("Leg Spacings")]
    public float maxOvershoot;
    [BoxGroup("Leg Spacings")]
    public float legHeight;
    [BoxGroup("Leg Spacings")]
    public AnimationCurve legMoveCurve;
    [BoxGroup("Leg Spacings")]
    public float angularVelocityPower;
    [BoxGroup("Leg Spacings")]
    public float maxLegDistanceSide; //when the target is this far aways, start moving to new spot
    [BoxGroup("Leg Spacings")]
    public float maxLegDistanceForward; //when the target is this far aways, start moving to new spot
    [BoxGroup("Leg Spacings")]
    public float rotationFactor; //a multiplier for turning velocity to angular velocity

    [BoxGroup("Raycast")]
    public float legRaycastRadius;
    [BoxGroup("Raycast")]
    public float legRaycastHeight;

    [BoxGroup("Body Movement")]
    public float undulationHeight, undulationSpeed, undulationTilt; //how much the body moves from the velocity of the legs
    [BoxGroup("Body Movement")]
    public float bodyTiltLerpSpeed;
    [BoxGroup("Body Movement")]
    public bool useGetCenterForLook;
    [BoxGroup("Body Movement")]
    public float lookTiltLerpSpeed;
    [BoxGroup("Body Movement")]
    public float lookTiltWeight;
    [BoxGroup("Body Movement")]
    public float restingBodyHeight;
    /// <summary>
    /// flipLook is an angle in degrees, applied about each left leg target's right axis when the
    /// controller is inactive.
    /// </summary>
    [BoxGroup("Body Movement")]
    public float puntRollStr, puntMoveStr, flipLook;

    /// <summary>
    /// Holds the position change times fixedDeltaTime, not divided by it, so values stay small: a
    /// 0.1 unit move with fixedDeltaTime 0.02 gives 0.002.
    /// </summary>
    [HideInInspector]
    public Vector3 velocity;
    public float velocityMagnitude, angularVelocityMagnitude;
    /// <summary>
    /// Both are refreshed at the end of every LateUpdateAllControllers pass, and Start and
    /// ResetLegs set them, so each delta spans one late update.
    /// </summary>
    public Vector3 oldPosition, oldForward;

    [BoxGroup("References")]
    public ParticleSystem footSnowParticleRenderer;

    /// <summary>
    /// SetUp captures this after building the legs; LegLateUpdate restores the body to it, raised
    /// by legHeight.
    /// </summary>
    public Vector3 startingBodyPosLocal;
    public Vector3 adjustedBodyNormal;
    public Quaternion bodyTiltRotation;
    public Vector3 bodyTiltNormal;

    [BoxGroup("References")]
    [ReadOnly]
    public GameObject legTargetHolder;

    [BoxGroup("Juice")]
    public float stepShake;
    [BoxGroup("Juice")]
    public string stepSound;

    public Transform lookTiltTransform;
    /// <summary>
    /// Euler angles that UpdateBodyTransform applies to lookTiltTransform before easing them back
    /// toward zero.
    /// </summary>
    public Vector3 lookTilt;

    /// <summary>
    /// SetUp sets this to true and UpdateLegRoutine waits on it; each pass clears it, so every
    /// further pass needs it set to true again.
    /// </summary>
    public bool fixedUpdatePassed;

    public bool isActive { get { return active && !debugInActive; } } //i dont want to rename all the times active is referenced
    /// <summary>
    /// Start sets this and every LateUpdateAllControllers pass refreshes it; LegLateUpdate,
    /// UpdateBodyTransform and the gizmos read it.
    /// </summary>
    public Transform cachedSelfTransform { get; set; }

    public void Awake() {
        LegControllers.Add(this);
    }

    public void Start() {
        // Raises the controller by character.up, then projects the position onto the plane through
        // the origin that is normal to gravity. With gravity straight down, y becomes 0.
        Vector3 spos = transform.position + character.up;
        spos = Vector3.ProjectOnPlane(spos, Physics.gravity.normalized);
        transform.position = spos;

        oldPosition = transform.position;
        oldForward = transform.forward;
        cachedSelfTransform = transform;
        puntVector = Vector3.zero;
    }

    /// <summary>
    /// Recreates the list if it is null, then starts a new UpdateLegRoutine each time the component
    /// is enabled.
    /// </summary>
    public void OnEnable() {
        if(LegControllers == null)
            LegControllers = new List<ProceduralLegController>();
        if(!LegControllers.Contains(this))
            LegControllers.Add(this);
        StartCoroutine(UpdateLegRoutine());
    }

    public void OnDisable() {
        if(LegControllers.Contains(this))
            LegControllers.Remove(this);
    }

    /// <summary>
    /// Uses the same delta-times-fixedDeltaTime velocity as LateUpdateAllControllers, and zeroes
    /// the angular speed.
    /// </summary>
    public static void ControllerFixedUpdate(ProceduralLegController legController) {

        Vector3 posDiff = (legController.transform.position - legController.oldPosition) * Time.fixedDeltaTime;
        legController.velocity = posDiff;
        legController.velocityMagnitude = posDiff.magnitude;
        legController.angularVelocityMagnitude = 0;
    }

    /// <summary>
    /// The normal is set before the null check, so controllers without a body still get it.
    /// </summary>
    public static void LegLateUpdate(ProceduralLegController c) {
        c.adjustedBodyNormal = c.cachedSelfTransform.up;
        if(c.body == null) return;
        c.body.localPosition = c.startingBodyPosLocal + Vector3.up * c.legHeight;
    }

    /// <summary>
    /// The body slerps toward the controller's rotation at bodyTiltLerpSpeed * deltaTime, and
    /// legTargetHolder copies the body's rotation so the targets turn with it. When body is set,
    /// legTargetHolder and lookTiltTransform must also be set.
    /// </summary>
    public static void UpdateBodyTransform(ProceduralLegController c) {
        if(c.body == null) return;
        c.body.rotation = Quaternion.Slerp(c.body.rotation, c.cachedSelfTransform.rotation, c.bodyTiltLerpSpeed * Time.deltaTime);
        c.legTargetHolder.transform.rotation = c.body.rotation;

        c.lookTiltTransform.localEulerAngles = c.lookTilt;
        c.lookTilt = Vector3.Lerp(c.lookTilt, Vector3.zero, c.lookTiltLerpSpeed * Time.deltaTime);

        if(c.hitPauseActive) c.body.transform.localEulerAngles = Vector3.zero;
        else {
            // The height factor is applied twice. With angular speed 2, undulationHeight 0.5 and
            // sin = 1, the steps give 2*0.5 = 1, then 1*1*0.5 = 0.5, so z tilt = 0.5 *
            // undulationTilt degrees.
            c.undulationAmount = c.angularVelocityMagnitude * c.undulationHeight;
            c.undulationTime += Time.deltaTime * c.undulationSpeed;
            c.undulationAmount = Mathf.Sin(c.undulationTime * 5) * c.undulationAmount * c.undulationHeight;
            // With no turning, the phase eases toward 0 until its value mod 360 drops to 1 or
            // less, and then the sway is zeroed. While turning, a phase below 1 is nudged toward
            // 90. The 0.1 * deltaTime factor makes both changes slow.
            if(c.angularVelocityMagnitude == 0)
                if(c.undulationTime % 360 > 1) c.undulationTime = Mathf.Lerp(c.undulationTime, 0, 0.1f * Time.deltaTime);
                else c.undulationAmount = 0f;
            else if(c.undulationTime % 360 < 1) c.undulationTime = Mathf.Lerp(c.undulationTime, 90, 0.1f * Time.deltaTime);

            // Only z changes; the existing local x and y angles are kept.
            Vector3 test = c.body.transform.localEulerAngles;
            test.z = c.undulationAmount * c.undulationTilt;
            c.body.transform.localEulerAngles = test;
        }


    }

    /// <summary>
    /// True if any of these holds: a nonzero punt, knock or fishing vector, a positive rumble, or a
    /// positive passedHitPause.
    /// </summary>
    public bool hitPauseActive { get { return puntVector.magnitude > 0f || RumbleReceiver.Rumble > 0f || SwingKnockHiteble.instance.knokVector.magnitude > 0f || fishingMoveVec.magnitude > 0f || passedHitPause > 0; } }
    public static void Punt(float puntMagnitude, Vector3 dir, ProceduralLegController leg) {
        // Punts add up instead of replacing one another.
        leg.puntVector += dir * puntMagnitude;
    }

    /// <summary>
    /// Takes the mean world y of all legs. With no legs, div is infinity, and 0 times infinity
    /// gives NaN.
    /// </summary>
    public float GetAverageLegYWorldPos() {
        float t = 0;
        ProceduralLeg[] legs = this.legsLeft;
        for(int i = 0; i < legs.Length; i++)
            t += legs[i].cachedSelfTransform.position.y;
        legs = this.legsRight;
        for(int i = 0; i < legs.Length; i++)
            t += legs[i].cachedSelfTransform.position.y;
        float div = 1f / ((this.legsLeft.Length + this.legsRight.Length));
        t *= div;
        return t;
    }

    /// <summary>
    /// For each leg parent, draws a sphere of radius maxLegDistanceSide plus the overshoot's x and
    /// z. It then draws six cubes at plus or minus maxLegDistanceForward along the local axes,
    /// using a matrix built from the controller's pose.
    /// </summary>
    public void OnDrawGizmos() {
        if(!debugActive) return;
        foreach(Transform p in legParents) {
            Vector3 ov = GetOvershoot();

            UnityEngine.Gizmos.color = Color.blue;
            UnityEngine.Gizmos.DrawWireSphere(p.transform.position, maxLegDistanceSide + ov.x + ov.z);

            UnityEngine.Gizmos.color = Color.red;
            UnityEngine.Gizmos.matrix = Matrix4x4.identity;
            UnityEngine.Gizmos.matrix = Matrix4x4.TRS(transform.position, cachedSelfTransform.rotation, transform.localScale);
            Vector3 localTarget = p.transform.position - transform.position;
            localTarget = cachedSelfTransform.rotation * localTarget;
            UnityEngine.Gizmos.DrawCube(localTarget + Vector3.up * maxLegDistanceForward, new Vector3(.05f, .05f, .05f));
            UnityEngine.Gizmos.DrawCube(localTarget + Vector3.right * maxLegDistanceForward, new Vector3(.05f, .05f, .05f));
            UnityEngine.Gizmos.DrawCube(localTarget + Vector3.forward * maxLegDistanceForward, new Vector3(.05f, .05f, .05f));
            UnityEngine.Gizmos.DrawCube(localTarget + Vector3.forward * -maxLegDistanceForward, new Vector3(.05f, .05f, .05f));
            UnityEngine.Gizmos.DrawCube(localTarget + Vector3.right * -maxLegDistanceForward, new Vector3(.05f, .05f, .05f));
            UnityEngine.Gizmos.DrawCube(localTarget + Vector3.up * -maxLegDistanceForward, new Vector3(.05f, .05f, .05f));
        }
    }

    /// <summary>
    /// Lerp clamps its t to 0..1, so speed stops adding past magnitude 1. With overshoot 10, speed
    /// 0.5 and fixedDeltaTime 0.02, the length is 0.02*5 = 0.1, then capped at maxOvershoot.
    /// </summary>
    public Vector3 GetOvershoot() {
        if(velocityMagnitude != 0)
            return velocity.normalized * Mathf.Clamp(
                Time.fixedDeltaTime * Mathf.Lerp(0f, overshoot, velocityMagnitude),
                0f, maxOvershoot);
        return Vector3.zero;
    }

    /// <summary>
    /// This getter and the ones below return their tuning value only while velocityMagnitude is
    /// nonzero; at rest they return 0, so steps use no lift, offset, raycast reach or forced
    /// distances.
    /// </summary>
    public float GetLegHeight() {
        if(velocityMagnitude != 0)
            return legHeight;
        return 0;
    }

    public float GetRandomOffsetScale() {
        if(velocityMagnitude != 0)
            return randomOffset;
        return 0;
    }

    public float GetLegRaycastRadiusScale() {
        if(velocityMagnitude != 0)
            return legRaycastRadius;
        return 0;
    }

    public float GetLegRaycastHeight() {
        if(velocityMagnitude != 0)
            return legRaycastHeight;
        return 0;
    }

    public float GetForcedLegLerpDistanceForward() {
        if(velocityMagnitude != 0)
            return maxLegDistanceForward;
        return 0;
    }

    public float GetForcedLegLerpDistanceSide() {
        if(velocityMagnitude != 0)
            return maxLegDistanceSide;
        return 0;
    }

    /// <summary>
    /// Clamp's lower bound of 0 turns a negative angular speed into zero length, so only positive
    /// yaw gives angular overshoot.
    /// </summary>
    public Vector3 GetAngularOvershoot(Vector3 dir) {
        if(angularVelocityMagnitude != 0)
            return dir * Mathf.Clamp(
                (Time.fixedDeltaTime * angularVelocityMagnitude * angularVelocityPower)
                , 0f, maxOvershoot);
        return Vector3.zero;
    }

    /// <summary>
    /// Adds the velocity's length to moveTime: moveTime 0.2 at velocity length 0.002 gives 0.202.
    /// </summary>
    public float GetMoveTime() {
        float f = moveTime;
        if(velocityMagnitude > 0)
            f += 1f * velocity.magnitude;
        return f;
    }

    /// <summary>
    /// The Button attribute exposes this in the inspector. It returns early for a controller
    /// without a body, otherwise it rebuilds both leg arrays.
    /// </summary>
    [Button]
    public void SetUp() {
        if(body == null) return; //player has no legs
        Vector3 spos = transform.position + character.up;
        spos = Vector3.ProjectOnPlane(spos, Physics.gravity.normalized);
        // The rotation from world up to the controller's up; it is applied after parenting so each
        // leg matches the controller's tilt.
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, transform.up);
        //spawn in
        foreach(Transform t in legParents) {
            // In each child, every ProceduralLeg after the first one found is destroyed, and then
            // the child object itself is destroyed.
            foreach(Transform child in t) {
                int i = 0;
                foreach(ProceduralLeg leg in child.GetComponentsInChildren<ProceduralLeg>()) {
                    if(i != 0) Destroy(leg);
                    i++;
                }
                Destroy(child.gameObject);
            }
        }
        // One leg per child of the left parent, and SetUpLeg pairs leg i with child i.
        legsLeft = new ProceduralLeg[legParents[0].childCount];
        for(int i = 0; i < legsLeft.Length; i++) {
            ProceduralLeg newLeg = new GameObject().AddComponent<ProceduralLeg>();
            newLeg.transform.position = spos;
            SetUpLeg(legParents[0], newLeg, false, i);
            newLeg.transform.rotation *= rot;
            legsLeft[i] = newLeg;
            newLeg.SetUp();
        }
        legsRight = new ProceduralLeg[legParents[1].childCount];
        for(int i = 0; i < legsRight.Length; i++) {
            ProceduralLeg newLeg = new GameObject().AddComponent<ProceduralLeg>();
            newLeg.transform.position = spos;
            SetUpLeg(legParents[1], newLeg, true, i);
            newLeg.transform.rotation *= rot;
            legsRight[i] = newLeg;
            newLeg.SetUp();
        }

        startingBodyPosLocal = body.localPosition;
        ProceduralLeg[] proceduralLegs = legsLeft;
        for(int j = 0; j < proceduralLegs.Length; j++) {
            // Each leg gets its controller only after its own SetUp call has run.
            proceduralLegs[j].controller = this;
        }
        proceduralLegs = legsRight;
        for(int j = 0; j < proceduralLegs.Length; j++) {
            proceduralLegs[j].controller = this;
        }

        // Lets UpdateLegRoutine run its first pass.
        fixedUpdatePassed = true;
    }

    /// <summary>
    /// Gives the leg one joint pair. The target is a new "LegTarget" object at the controller's
    /// position, under legTargetHolder, and the main is the parent's child at index, with joints
    /// (0, 1) and legLength 1.
    /// </summary>
    public void SetUpLeg(Transform parent, ProceduralLeg newLeg, bool right, int index) {
        newLeg.right = right;
        newLeg.index = index;
        newLeg.name = parent.name + index;
        newLeg.cachedSelfTransform.SetParent(parent);
        newLeg.cachedSelfTransform.localPosition = Vector3.zero;
        newLeg.cachedSelfTransform.localRotation = Quaternion.identity;
        ProceduralLeg.ProceduralLegPair flp = new ProceduralLeg.ProceduralLegPair();
        flp.legTarget = new GameObject().transform;
        flp.legTarget.name = "LegTarget";
        flp.legTarget.transform.position = transform.position;
        flp.legTarget.SetParent(legTargetHolder.transform);
        flp.legMain = parent.GetChild(index);
        newLeg.LegJoints = new ProceduralLeg.ProceduralLegPair[] { flp };
        newLeg.joints = new Vector2(0, 1);
        newLeg.legLength = 1;
        newLeg.lastMovedLeg = false;
    }

    /// <summary>
    /// Loops forever. WaitUntil holds it until fixedUpdatePassed is true, one pass runs, and the
    /// flag is cleared.
    /// </summary>
    public IEnumerator UpdateLegRoutine() {
        WaitUntil wait = new WaitUntil(() => fixedUpdatePassed);
        while(true) {
            if(fixedUpdatePassed) {
                if(debugActive && debugInActive) fixedUpdatePassed = false;
                else {

                    if(!character.stunned || moveWhileStunned) {
                        // The overshoot is computed once and shared by every leg in this pass.
                        Vector3 ov = GetOvershoot();
                        int counter = 0;
                        if(isActive)
                        {
                        DistributeTargets(returnSharpestBankTarget: false);
                        ProceduralLeg[] proceduralLegs = legsLeft;
                        for(int j = 0; j < proceduralLegs.Length; j++) {
                            // The offset is (up + 2*ov) * (|(side, forward)| + 0.5) *
                            // randomOffsetScale. With side 0.3 and forward 0.4 the length is 0.5,
                            // the bracket is 1, and the offset is (up + 2*ov) * randomOffset. At
                            // rest it is zero.
                            proceduralLegs[j].ApplyStep(GetLegHeight(), (Vector3.up + ov + ov) * (new Vector2(maxLegDistanceSide, maxLegDistanceForward).magnitude + .5f) * GetRandomOffsetScale(), OffsetType.OFFSET, false, false, true);
                            proceduralLegs[j].AttemptStep(character.input, GetLegRaycastRadiusScale(), GetLegRaycastHeight());
                        }
                        proceduralLegs = legsRight;
                        for(int j = 0; j < proceduralLegs.Length; j++) {
                            proceduralLegs[j].ApplyStep(GetLegHeight(), (Vector3.up + ov + ov) * (new Vector2(maxLegDistanceSide, maxLegDistanceForward).magnitude + .5f) * GetRandomOffsetScale(), OffsetType.OFFSET, false, false, true);
                            proceduralLegs[j].AttemptStep(character.input, GetLegRaycastRadiusScale(), GetLegRaycastHeight());
                        }
                        }
                        else
                        {

                        // When inactive, each pass moves the controller half a unit against the
                        // ground normal and slerps its up toward that normal at 9 * deltaTime.
                        Vector3 nUp = character.getAdjustedLocalGroundNormal.normalized;
                        transform.position = transform.position - (.5f * nUp);
                        transform.up = Vector3.Slerp(transform.up, nUp, 9 * Time.deltaTime);
                        DistributeTargets(returnSharpestBankTarget: false, leavePointsOnly: true);
                        ProceduralLeg[] proceduralLegs = legsLeft;
                        for(int j = 0; j < proceduralLegs.Length; j++) {
                            // Each left target resets to the controller's rotation, optionally
                            // faces the center point with -nUp as up, then turns by flipLook; the
                            // right-side loop below skips the flipLook turn.
                            for(int i3 = 0; i3 < proceduralLegs[j].LegJoints.Length; i3++) {
                                proceduralLegs[j].LegJoints[i3].legTarget.transform.rotation = transform.rotation;
                                if(useGetCenterForLook)
                                    proceduralLegs[j].LegJoints[i3].legTarget.transform.rotation = Quaternion.LookRotation(GetCenterPoint() - proceduralLegs[j].LegJoints[i3].legTarget.transform.position, -nUp);
                                proceduralLegs[j].LegJoints[i3].legTarget.transform.rotation = Quaternion.AngleAxis(flipLook, proceduralLegs[j].LegJoints[i3].legTarget.transform.right) * proceduralLegs[j].LegJoints[i3].legTarget.transform.rotation;
                            }
                            proceduralLegs[j].ApplyStep(GetLegHeight(), Vector3.zero, OffsetType.OFFSET, false, false, true);
                        }
                        proceduralLegs = legsRight;
                        for(int j = 0; j < proceduralLegs.Length; j++) {
                            for(int i3 = 0; i3 < proceduralLegs[j].LegJoints.Length; i3++) {
                                proceduralLegs[j].LegJoints[i3].legTarget.transform.rotation = transform.rotation;
                                if(useGetCenterForLook)
                                    proceduralLegs[j].LegJoints[i3].legTarget.transform.rotation = Quaternion.LookRotation(GetCenterPoint() - proceduralLegs[j].LegJoints[i3].legTarget.transform.position, -nUp);
                            }
                            proceduralLegs[j].ApplyStep(GetLegHeight(), Vector3.zero, OffsetType.OFFSET, false, false, true);
                        }
                        proceduralLegs = legsLeft;
                        for(int j = 0; j < proceduralLegs.Length; j++)
                        {
                            // Steps are attempted only after both sides have applied their
                            // targets.
                            proceduralLegs[j].AttemptStep(character.input, GetLegRaycastRadiusScale(), GetLegRaycastHeight(), leaveNoLegs: true, autoZeroWhenNoLegs: false);
                        }
                        proceduralLegs = legsRight;
                        for(int j = 0; j < proceduralLegs.Length; j++)
                        {
                            proceduralLegs[j].AttemptStep(character.input, GetLegRaycastRadiusScale(), GetLegRaycastHeight(), leaveNoLegs: true, autoZeroWhenNoLegs: false);
                        }
                        }

                        // Counts the legs whose blend is below 1; these count toward the cap
                        // before GetNextStep runs.
                        ProceduralLeg[] legLeft = legsLeft;
                        for(int j = 0; j < legLeft.Length; j++) {
                            if(legLeft[j].blend < 1) counter++;
                        }
                        legLeft = legsRight;
                        for(int j = 0; j < legLeft.Length; j++) {
                            if(legLeft[j].blend < 1) counter++;
                        }

                        // Integer division halves the leg count first: 6 legs give 3*100-1 = 299
                        // and 5 legs give 2*100-1 = 199. With no legs, max is -1 and the loop ends
                        // after the first check.
                        int max = (((legsLeft.Length + legsRight.Length) / 2) * 100) - 1;
                        // Each side stops at its first false from GetNextStep. The loop exits only
                        // when counter exceeds max, which is checked after each side.
                        while(true) {
                            legLeft = legsLeft;
                            for(int j = 0; j < legLeft.Length; j++) {
                                if(!legLeft[j].GetNextStep()) break;
                                counter++;
                            }
                            legLeft = legsRight;
                            if(counter > max) break;
                            for(int j = 0; j < legLeft.Length; j++) {
                                if(!legLeft[j].GetNextStep()) break;
                                counter++;
                            }
                            if(counter > max) break;
                        }
                    }
                    fixedUpdatePassed = false;
                }
            }
            yield return wait;
        }
    }

    /// <summary>
    /// Makes the next late update measure no movement or yaw from the old pose.
    /// </summary>
    public static void ResetLegs(ProceduralLegController legController) {
        legController.oldPosition = legController.transform.position;
        legController.oldForward = legController.transform.forward;
    }

    public static void FixedUpdateAllControllers() {
        foreach(ProceduralLegController controller in LegControllers) {
            // Scales the punt into velocity: puntVector (1,0,0) with fixedDeltaTime 0.02 gives
            // (0.4,0,0). LateUpdateAllControllers later replaces it with the measured delta.
            controller.velocity = controller.puntVector * Time.fixedDeltaTime * 20;
        }
    }

    public Vector3 puntVector;
    public Vector3 fishingMoveVec;
    public int passedHitPause;
    public float undulationAmount;
    public float undulationTime;
    public float prevTime;

    /// <summary>
    /// Runs three passes in order over every controller: measurement first, then all leg updates,
    /// then all body updates, so each leg update sees the fresh velocities.
    /// </summary>
    public static void LateUpdateAllControllers() {
        if(LegControllers.Count == 0)
            return;
        foreach(ProceduralLegController controller in LegControllers) {
            controller.cachedSelfTransform = controller.transform;
            Vector3 posDiff = (controller.transform.position - controller.oldPosition) * Time.fixedDeltaTime;
            controller.velocity = posDiff;
            controller.velocityMagnitude = posDiff.magnitude;

            if(!controller.hitPauseActive && (!controller.character.stunned || controller.updateWhileStunned)) {
                // Only when not paused, the punt loses 15% and the fishing vector 10% per call.
                controller.puntVector -= controller.puntVector * 0.15f;
                controller.fishingMoveVec -= controller.fishingMoveVec * 0.1f;

                // Yaw in degrees about character.up between the stored and current forward.
                float yawAngle = Vector3.SignedAngle(controller.oldForward, controller.transform.forward, controller.character.up);

                // Softens small turns: 10 degrees becomes 10*10/45, about 2.22.
                if(!controller.updateWhileStunned && Mathf.Abs(yawAngle) < 45f)
                    yawAngle *= yawAngle / 45f;

                // Wraps into -180..180. Since C# % keeps the sign of the left side, 2.22 gives
                // 182.22 % 360 - 180 = 2.22.
                yawAngle = (180 + yawAngle) % 360 - 180;

                // A factor of 0.9 moves the value almost all the way: from 0 toward 10 it becomes
                // 9.
                controller.angularVelocityMagnitude = Mathf.Lerp(controller.angularVelocityMagnitude, yawAngle * controller.rotationFactor, 0.9f);
            }

            // The snapshots update even during a hit pause, so the delta never spans a paused
            // stretch.
            controller.oldPosition = controller.transform.position;
            controller.oldForward = controller.transform.forward;
        }

        foreach(ProceduralLegController controller in LegControllers) {
            ProceduralLegUpdate(controller);
        }
        foreach(ProceduralLegController controller in LegControllers) {
            UpdateBodyTransform(controller);
        }
    }

    /// <summary>
    /// Targets and steps update only outside a hit pause, while IK and applyHitPauseIK run every
    /// call. This reads controller.body with no null check, so every listed controller needs a
    /// body.
    /// </summary>
    private static void ProceduralLegUpdate(ProceduralLegController controller) {
        if(!controller.hitPauseActive) {
            {            ProceduralLeg[] proceduralLegs = controller.legsLeft;
            for(int j = 0; j < proceduralLegs.Length; j++) {
                proceduralLegs[j].lastMovedLeg = false;
            }
            proceduralLegs = controller.legsRight;
            for(int j = 0; j < proceduralLegs.Length; j++) {
                proceduralLegs[j].lastMovedLeg = false;
            } }
            // Every lastMovedLeg is cleared before targets are handed out.
            controller.DistributeTargets(returnSharpestBankTarget: true);
            ProceduralLeg[] proceduralLegs2 = controller.legsLeft;
            for(int j = 0; j < proceduralLegs2.Length; j++) {
                proceduralLegs2[j].ApplyStep(controller.GetLegHeight());
            }

            proceduralLegs2 = controller.legsRight;
            for(int j = 0; j < proceduralLegs2.Length; j++) {
                proceduralLegs2[j].ApplyStep(controller.GetLegHeight());
            }
        }
        {
            controller.GetAverageLegYWorldPos();
            {
            ProceduralLeg[] proceduralLegs = controller.legsLeft;
            for(int j = 0; j < proceduralLegs.Length; j++) {
                proceduralLegs[j].IKUpdate(controller.body.eulerAngles, 0.9f);
            }
            proceduralLegs = controller.legsRight;
            for(int j = 0; j < proceduralLegs.Length; j++) {
                proceduralLegs[j].IKUpdate(controller.body.eulerAngles, 0.9f);
            }
            }

            {
                ProceduralLeg[] proceduralLegs = controller.legsLeft;
                for(int j = 0; j < proceduralLegs.Length; j++) {
                    proceduralLegs[j].applyHitPauseIK(controller.hitPauseActive);
                }
                proceduralLegs = controller.legsRight;
                for(int j = 0; j < proceduralLegs.Length; j++) {
                    proceduralLegs[j].applyHitPauseIK(controller.hitPauseActive);
                }
            }
        }
    }
}
