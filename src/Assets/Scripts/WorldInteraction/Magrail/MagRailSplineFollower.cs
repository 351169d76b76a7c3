using Dreamteck.Splines;
using UnityEngine;

public class MagRailSplineFollower : SplineFollower
{
    //Where the follower stands on the rail, read after it moved this frame
    public RailPosition pos = new RailPosition();

    [System.Serializable]
    public class RailPosition
    {
        public Vector3 pos;
    }

    public void LateUpdate()
    {
        pos.pos = transform.position;
    }
}
