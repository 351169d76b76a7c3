using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// A route marker. The route preview runs from pathPosition toward nextSignPost.
/// </summary>
public class OpenOceanSignPost : MonoBehaviour
{
    public OpenOceanSignPost nextSignPost;
    public float pathRadius = 5;        //the radius between the previous and next signpost, this is for the route preview
    public float selfRadius = 20;       //the radius of this signpost, ammound of distance from the center of this signpost before the following signpost is enabled.
    [BoxGroup("Debug")] public bool solidGizmo;

    /// <summary>
    /// Holds only enabled signposts: added on enable, removed on disable.
    /// </summary>
    public static List<OpenOceanSignPost> ALLSIGNPOSTS;

    public void OnEnable()
    {
        if (ALLSIGNPOSTS == null)
        {
            ALLSIGNPOSTS = new List<OpenOceanSignPost>(1);
        }
        ALLSIGNPOSTS.Add(this);
    }

    public void OnDisable()
    {
        if (ALLSIGNPOSTS != null)
        {
            ALLSIGNPOSTS.Remove(this);
        }
    }

    public Vector3 pathPosition
    {
        // Example: at (0,0,0) facing +Z with pathRadius 5, this returns (0,0,5).
        get
        {
            //Instead of setting this position to transform.position, the path positon is dependent on the radius.
            return transform.position + (transform.forward * pathRadius);
        }
    }

    public void OnDrawGizmosSelected()
    {

        var oldMat = Gizmos.color;
        Camera cam = Camera.current;
        Vector4 cPos = cam.transform.position;
        Vector4 distance = transform.position - (Vector3)cPos;
        // Vector3.Angle returns 0 to 180, so the transform.right branches below apply only at
        // exactly 180 degrees.
        var angle = Vector3.Angle(cPos, distance);

        //radius from this object
        var upPosition = transform.position + (transform.up * selfRadius);
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position, upPosition);
        var rightPosition = transform.position + (((angle >= 180f) ? transform.right : -transform.right) * selfRadius);
        Gizmos.DrawLine(transform.position, rightPosition);

        //path radius
        upPosition = pathPosition + (transform.up * pathRadius);
        Gizmos.DrawLine(pathPosition, (upPosition));
        rightPosition = pathPosition + (((angle >= 180f) ? transform.right : -transform.right) * pathRadius);
        Gizmos.DrawLine(pathPosition, (rightPosition));

        if (solidGizmo)
        {
            Gizmos.DrawSphere(pathPosition, 1f);
        }
        else
        {
            Gizmos.DrawWireSphere(pathPosition, 1f);
        }

        // Restores the colour so later gizmos are not drawn cyan.
        Gizmos.color = oldMat;
    }
    public bool PlayerSafe()
    {
        // A fixed 20 units from pathPosition, independent of selfRadius.
        const int safetyRadius = 20;
        return (Player.pos - this.pathPosition).magnitude <= safetyRadius;
    }

    public bool PlayerOnPath()
    {
        const int safetyRadius = 100;
        // Measures distance from the line through pathPosition along forward; position along that
        // line is ignored. Example: pathPosition (0,0,5), forward +Z, player (30,0,500) gives 30,
        // which counts as on the path.
        return Dist(Player.instance.transform.position) <= safetyRadius;

        float Dist(Vector3 entityPos)
        {
            Vector3 x = Vector3.Project(entityPos - pathPosition, transform.forward) + pathPosition;
            float t = Vector3.Distance(entityPos, x);
            return t;
        }
    }
    public bool PlayerInRadius()
    {
        // Uses pathRadius as the distance limit, not selfRadius.
        return (Player.pos - this.pathPosition).magnitude <= this.pathRadius;
    }
}
