/*
 * Casts three rays from this transform to judge whether the ground ahead is a climbable step, and
 * keeps every hit and flag in public fields so the selection gizmo can draw them. TestStair does
 * all the work and returns stairsValid; OnDrawGizmosSelected calls it and draws only when it
 * passes. previewGenerous swaps in the looser height and angle limits and drops the minimum height
 * to 0.
 */
using UnityEngine;

public class StairDetector : MonoBehaviour
{
    public float minStairHeight = 0.05f;
    public float maxStairHeight = 0.5f;
    public float maxStairHeightGenerous = 0.5f;
    public float maxStairDistance = 1f;
    public float maxStairVerticalAngle = 30f;
    public float maxStairVerticalAngleGenerous = 30f;
    public float raiseRate = 1;
    public bool previewGenerous = false;
    /// <summary>
    /// Moves the high ray's origin forward by raiseRate * lastOnStairs; this class never writes it.
    /// </summary>
    [HideInInspector] public float lastOnStairs;

    public Vector3 forwardCastHighOrigin, forwardCastHighEnd;
    public Vector3 forwardCastLowOrigin;

    public RaycastHit downCastHit;
    public RaycastHit forwardCastHitLow;
    public bool forwardHitLow, forwardHitHigh, downHit;
    public bool downHitValid, forwardHitLowValid, stairsValid;

    public void OnDrawGizmosSelected()
    {
        if (!TestStair()) return;

        if(forwardHitHigh)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(forwardCastHighOrigin, 0.1f);
            Gizmos.DrawSphere(forwardCastHighEnd, 0.1f);
        }    

        if (forwardHitLow)
        {
            Gizmos.color = forwardHitLowValid ? Color.green : Color.red;
            Gizmos.DrawSphere(forwardCastLowOrigin, 0.1f);
            Gizmos.DrawRay(downCastHit.point, downCastHit.normal);
        }

        if (downHit)
        {
            Gizmos.color = downHitValid ? Color.magenta : Color.cyan;
            Gizmos.DrawSphere(downCastHit.point, 0.1f);
            Gizmos.color = Color.blue;
            Gizmos.DrawRay(downCastHit.point, downCastHit.normal);
        }
    }

    /// <summary>
    /// Fails when the player's input is more than 45 degrees off this transform's forward. The high
    /// ray, along forward plus half the input, fails on a solid hit whose normal is over 90 degrees
    /// from forward, such as a wall facing back.
    /// </summary>
    public bool TestStair()
    {
        if (transform == null) return false;
        if (GameManager.instance == null) return false;
        if (Player.instance.pv == null) return false;
        if (Player.instance == null) return false;

        if (Vector3.Angle(transform.forward, Player.instance.pv.aproach) > 45) return false;

        forwardCastHighOrigin = transform.position + transform.forward * raiseRate * lastOnStairs;
        forwardCastHighEnd = forwardCastHighOrigin + transform.forward + (Player.instance.pv.aproach) * .5f;

        var forwardCastHigh = Physics.Raycast(forwardCastHighOrigin, transform.forward + (Player.instance.pv.aproach) * .5f, out RaycastHit forwardCastHit, maxStairDistance);
        forwardHitHigh = forwardCastHigh;
        // forwardCastHitLow first holds the high ray's hit and is overwritten when the low ray
        // hits.
        if (forwardCastHigh) forwardCastHitLow = forwardCastHit;
        if (forwardCastHigh && !forwardCastHit.collider.isTrigger && Vector3.Angle(transform.forward, forwardCastHit.normal) > 90) return false;

        forwardCastLowOrigin = transform.position + transform.forward * 0.25f;

        var forwardCastLow = Physics.Raycast(transform.position + transform.forward * 0.25f, transform.forward, out forwardCastHit, maxStairDistance);
        forwardHitLow = forwardCastLow;
        if (forwardCastLow) forwardCastHitLow = forwardCastHit;
        // The low ray starts 0.25 ahead. A solid hit with a normal under 90 degrees from forward
        // fails, and one at 100 or more only clears forwardHitLow.
        if (forwardCastLow && !forwardCastHit.collider.isTrigger && Vector3.Angle(transform.forward, forwardCastHit.normal) < 90) return false;
        if (forwardCastLow && !forwardCastHit.collider.isTrigger && Vector3.Angle(transform.forward, forwardCastHit.normal) >= 100) forwardHitLow = false;

        var downCast = Physics.Raycast(transform.position, Vector3.down, out downCastHit, Mathf.Infinity);
        downHit = downCast;

        float minHeight = previewGenerous ? 0 : minStairHeight;
        float maxHeight = previewGenerous ? maxStairHeightGenerous : maxStairHeight;
        float maxAngle = previewGenerous ? maxStairVerticalAngleGenerous : maxStairVerticalAngle;

        downHitValid = downCast && Vector3.Angle(Vector3.up, downCastHit.normal) < maxAngle;
        // A hit is valid only with its normal within maxAngle of up and a distance strictly
        // between the limits: with defaults 0.05 and 0.5, a distance of 0.3 passes and 0.6 fails.
        downHitValid &= downCast && minHeight < downCastHit.distance && downCastHit.distance < maxHeight;

        forwardHitLowValid = forwardCastLow && Vector3.Angle(Vector3.up, forwardCastHit.normal) < maxAngle;
        forwardHitLowValid &= forwardCastLow && minHeight < forwardCastHit.distance && forwardCastHit.distance < maxHeight;

        stairsValid = downHitValid && forwardHitLowValid;

        return stairsValid;
    }
}
