using UnityEngine;

// Keeps the transform level (yaw only)
public class FlatTransform : MonoBehaviour
{
	public void LateUpdate()
	{
		transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
	}
}
