using UnityEngine;

// A point a stuck shell sits on, and the portal (room exit) it leads back to
public class Spot : MonoBehaviour
{
	public Transform portal;
	/// <summary>
	/// A Vector3 copy, so it does not follow portal when the portal moves.
	/// </summary>
	public Vector3 portalStartPos;
}
