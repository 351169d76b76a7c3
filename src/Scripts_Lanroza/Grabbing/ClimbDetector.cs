using System.Collections.Generic;
using UnityEngine;

public class ClimbDetector : MonoBehaviour
{
	public bool inClimbableTrigger;

	public Rigidbody climbRigidbody;

	[SerializeField]
	public List<Collider> climbColliders;
}
