using System.Collections.Generic;
using UnityEngine;

public class ClimbDetector : MonoBehaviour
{
	// In a climbable wall's trigger: it touches one
	public bool inClimbableTrigger
	{
		get
		{
			return climbColliders.Count > 0;
		}
	}

	public Rigidbody climbRigidbody;

	[SerializeField]
	public List<Collider> climbColliders;

	// The climbable walls its trigger touches
	public void Awake()
	{
		climbColliders = new List<Collider>();
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only colliders with a climbing wall behaviour count, and each is listed once so a single
		// exit removes it.
		if (ClimbingWallBehavior.GetBehavior(other.gameObject) != null && !climbColliders.Contains(other))
			climbColliders.Add(other);
	}

	public void OnTriggerExit(Collider other)
	{
		climbColliders.Remove(other);
	}
}
