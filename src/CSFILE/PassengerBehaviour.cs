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
}
