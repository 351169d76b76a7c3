/*
 * Draws a wobbling laser from the pointer to whatever the pointer's forward ray hits, and moves
 * the laser object to the hit point. Activate turns on the line, the laser object and this
 * component.
 */
using UnityEngine;
using Dreamteck;
using Dreamteck.Splines;

public class BowmanLaserPointer : MonoBehaviour
{
    public Transform laserPointer;
    public GameObject laser;
    public GameObject laserFollow;

    public Enemy bowman;

    public LineRenderer lineRenderer;
    public RaycastHit hitInfo;
    
    public Vector3[] positions = new Vector3[6];
    public Vector3 dir;

    public AnimationCurve curveX;
    public AnimationCurve curveY;
    public float offsetAmplitude = 10;
    public float offsetFrequency = 3;

    public void Activate()
    {
	    lineRenderer.enabled = true;
	    laser.SetActive(true);
	    enabled = true;
    }

    public void LateUpdate()
    {
	    dir = laserPointer.forward;
	    // Casts up to 9999 units against every layer outside the 4352 mask. On a miss, no point is
	    // updated and the line keeps its last shape.
	    if (Physics.Raycast(laserPointer.position, laserPointer.forward, out hitInfo, 9999, ~4352))
	    {
		    laser.transform.position = hitInfo.point;

		    positions[0] = laserPointer.position;
		    positions[1] = laserPointer.position + dir;
		    positions[2] = Vector3.Lerp(hitInfo.point, positions[1], .3f);
		    positions[3] = positions[2] + laserFollow.transform.up;
		    positions[4] = Vector3.Lerp(positions[3], positions[2], .5f);

		    positions[5] = hitInfo.point;

		    lineRenderer.SetPositions(positions);
		    // Each of the six points gets a 60-degree phase step. Sine along up and cosine along
		    // right then move each point around a circle of radius offsetAmplitude.
		    var angle = 360f / positions.Length;

		    angle *= Mathf.Deg2Rad;

		    for (int i = 0; i < lineRenderer.positionCount; i++)
		    {
			    lineRenderer.SetPosition(i,
				    lineRenderer.GetPosition(i) + lineRenderer.gameObject.transform.up * Mathf.Sin(offsetFrequency * Time.fixedTime + angle * i) * offsetAmplitude);
			    lineRenderer.SetPosition(i,
				    lineRenderer.GetPosition(i) + lineRenderer.gameObject.transform.right * Mathf.Cos(offsetFrequency * Time.fixedTime + angle * i) * offsetAmplitude);
		    }
	    }
    }
}
