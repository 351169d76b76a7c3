using UnityEngine;

public partial class ProceduralLegController
{
    public void FixedUpdate() {
        if (LegControllers.Count > 0 && LegControllers[0] == this) FixedUpdateAllControllers();
        fixedUpdatePassed = true;
    }

    public void LateUpdate() {
        if (LegControllers.Count > 0 && LegControllers[0] == this) LateUpdateAllControllers();
    }

    public Vector3 GetCenterPoint() {
        Vector3 sum = Vector3.zero;
        int n = 0;
        foreach (ProceduralLeg leg in legsLeft)
        {
            sum += leg.contactPoint;
            n++;
        }
        foreach (ProceduralLeg leg in legsRight)
        {
            sum += leg.contactPoint;
            n++;
        }
        return n > 0 ? sum / n : transform.position;
    }

    // Sets each leg's rest point under its bone, pushed by the body's overshoot; gives (and marks) the leg that drifted most
    public ProceduralLeg DistributeTargets(bool returnSharpestBankTarget, bool leavePointsOnly = false) {
        Vector3 ov = leavePointsOnly ? Vector3.zero : GetOvershoot();
        ProceduralLeg sharpest = null;
        float most = -1f;
        foreach (ProceduralLeg[] side in new[] { legsLeft, legsRight })
            foreach (ProceduralLeg leg in side) {
                Transform bone = leg.LegJoints.Length > 0 && leg.LegJoints[0].legMain != null ? leg.LegJoints[0].legMain : leg.cachedSelfTransform;
                leg.restPoint = bone.position + ov + (leavePointsOnly ? Vector3.zero : GetAngularOvershoot(leg.right ? cachedSelfTransform.right : -cachedSelfTransform.right));
                float drift = (leg.restPoint - leg.contactPoint).sqrMagnitude;
                if (drift > most)
                {
                    most = drift;
                    sharpest = leg;
                }
            }
        if (!returnSharpestBankTarget) return null;
        if (sharpest != null) sharpest.lastMovedLeg = true;
        return sharpest;
    }
}

// The strength of the pad's rumble now; the legs hold still while it shakes
public static class RumbleReceiver
{
    public static float Rumble;
}

// The knock a swing gives the rig, shared by every leg controller
public class SwingKnockHiteble
{
    public static readonly SwingKnockHiteble instance = new SwingKnockHiteble();
    public Vector3 knokVector;
}
