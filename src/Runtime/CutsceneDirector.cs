/*
 * Runs in edit and play mode, fetching and caching its CinemachineBrain on first access.
 */
using UnityEngine;
using Cinemachine;

[ExecuteAlways]
public class CutsceneDirector : MonoBehaviour
{
	public bool debugCamera;
	public CinemachineBrain _b;
	public CinemachineBrain brain
	{
		get{ return _b ?? (_b = GetComponent<CinemachineBrain>()); }
	}
}
