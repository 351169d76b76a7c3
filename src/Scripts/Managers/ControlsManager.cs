/*
 * Holds the scene's instance and fetches the first Rewired player again on every read of player.
 */
using Rewired;
using UnityEngine;

public class ControlsManager : MonoBehaviour
{
	public static ControlsManager instance;
	public static Rewired.Player player { get { return ReInput.players.GetPlayer(0); } }
	public static bool pauseDebounce;

	public void Awake()
	{
		instance = this;
	}
}
