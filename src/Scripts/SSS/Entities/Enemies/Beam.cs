using UnityEngine;

// A laser beam: its line is drawn out to targetDistance along its forward
public class Beam : MonoBehaviour
{
    public LineRenderer line;
    public float targetDistance;

    public void LateUpdate()
    {
        line.SetPosition(0, transform.position);
        line.SetPosition(1, transform.position + transform.forward * targetDistance);
    }
}
