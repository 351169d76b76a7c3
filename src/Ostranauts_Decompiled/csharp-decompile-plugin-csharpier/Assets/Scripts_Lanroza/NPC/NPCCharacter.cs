/*
 * Holds an NPC's animator, body type and female flag, with no behaviour.
 */
using UnityEngine;

public class NPCCharacter : MonoBehaviour
{
	public enum BodyType
	{
		Babby,
		Baby,
		Football,
		Default,
		Tall
	}

	public Animator anim;

	public BodyType bodyType;

	public bool female;
}
