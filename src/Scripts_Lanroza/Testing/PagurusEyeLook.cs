/*
 * Links an Enemy, a multi-aim head constraint and a forwardLook transform.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class PagurusEyeLook : MonoBehaviour
{
	public Enemy enemy;

	public MultiAimConstraint headLook;

	public Transform forwardLook;
}
