/*
 * Shows a playable director, its play state and speed as read-only inspector fields; Awake and
 * Update are empty.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Playables;

public class CutsceneDebug : MonoBehaviour
{
	[ReadOnly] public PlayableDirector director;
	[ReadOnly] public PlayState directorState;
	[ReadOnly] public double directorSpeed;

	public void Awake()
	{
	}

	public void Update()
	{
	}
}
