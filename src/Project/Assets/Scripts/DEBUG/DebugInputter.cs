/*
 * Debug hotkeys: each frame Update checks every DebugKey, and a key pressed down that frame fires
 * its inspector-wired UnityEvent; TestProne is one method such an event can target.
 */
using UnityEngine;
using UnityEngine.Events;
using Cinemachine;

using static Settings;
public class DebugInputter : MonoBehaviour
{
	[System.Serializable]
	public class DebugKey
	{
		public KeyCode inputKey;
		public UnityEvent DebugAction;

		public void CheckInput()
		{
			if(Input.GetKeyDown(inputKey))
			{
				DebugAction.Invoke();
			}
		}
	}

	public DebugInputter.DebugKey[] debugKeys;



	public void Start()
	{

	}

	public void Update()
	{
		foreach(DebugKey debugKey in debugKeys)
		{
			debugKey.CheckInput();
		}
	}

	public void TestProne()
	{
		// Prone is the player's stun (PlayerProneBehavior is a CharacterStunBehavior)
		Player.instance.GetStunned();
	}
}
