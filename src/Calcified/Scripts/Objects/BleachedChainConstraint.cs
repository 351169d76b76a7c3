/*
 * Scales the object by the cosine and sine of its tilt from the pivot plus 90 degrees, in edit
 * mode too.
 */
using UnityEngine;

[ExecuteAlways]
public class BleachedChainConstraint : MonoBehaviour
{
    public Transform pivot;
    
    public void LateUpdate()
    {
	    var angle = Vector3.Angle(pivot.up, transform.up) + 90;
	    transform.localScale = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad),
		    Mathf.Sin(angle * Mathf.Deg2Rad), 1);
    }
}
