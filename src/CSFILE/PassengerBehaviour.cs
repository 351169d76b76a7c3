/*
 * Keeps a passenger on the player's passenger list and re-registers it every frame.
 * OnRemovedFromShell takes it off the list, clears its shell and sets its state to inventory.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PassengerBehaviour : MonoBehaviour
{
	[FormerlySerializedAs("data")]
	[HideInInspector]
	public StowawayCollectable collectable;

	public PassengerState state;

	public int managerIndex;

	public Shell shell;

	public Vector3 smallScale;

	public Vector3 largeScale;

	public float scaleTime;

	public float scaleFloat;

	public Animator anim;

	private bool removedFromShell;

	// Rides with the player's passengers (once the player exists)
	public void Register()
	{
		if (Player.instance && !Player.instance.passengers.Contains(this))
			Player.instance.passengers.Add(this);
	}

	public virtual void OnEnable()
	{
		removedFromShell = false;
		Register();
	}

	public virtual void Update()
	{
		// Retrying each frame picks up a Player instance that appears after OnEnable. The Contains
		// check in Register stops the passenger being listed twice.
		if (!removedFromShell)
			Register();
	}

	public virtual void OnRemovedFromShell()
	{
		removedFromShell = true;
		if (Player.instance)
			Player.instance.passengers.Remove(this);
		state = PassengerState.Inventory;
		shell = null;
	}

	// A point brought down onto the ground below it
	public Vector3 SnapToGround(Vector3 point)
	{
		// Casting down 50 units from 5 above finds ground down to 45 below the point. With no hit,
		// the point comes back unchanged.
		return Physics.Raycast(point + Vector3.up * 5f, Vector3.down, out RaycastHit hit, 50f) ? hit.point : point;
	}
}
