/*
 * Marks a spawn point the level can respawn the player at. Awake moves it to its loading gate's
 * stored position when the gate loads in another scene, and ChangeSaveSpawn records it for the
 * active file by its index in the level's global world point list.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

[ExecuteAlways]
public class WorldPoint : MonoBehaviour {
	[BoxGroup("Setup")]
	public LayerMask layerMask;
	[BoxGroup("Setup")]
	public LoadingZone loadingGate;
	public Vector3 position;
	public Quaternion rotation;
	public int[] loadSections = new int[0];
	public float[] connectedness;
	//The scenes this point is placed in, and where it stands in each
	public List<string> worldDataIndex = new List<string>();
	public List<Pose> worldData = new List<Pose>();

	public WorldPoint() { }

	public WorldPoint(Vector3 position, Quaternion rotation)
	{
		this.position = position;
		this.rotation = rotation;
	}

	public void Awake()
	{
		if (loadingGate.loadInScene != AreaManager.instance.GetCurrentScene())
		{
			// ExecuteAlways means this repositioning also happens in edit mode.
			transform.position = loadingGate.worldPointPosition;
		}
	}

	// The active file respawns the player here
	public void ChangeSaveSpawn()
	{
		var location = CrabFile.current.locationData;
		location.SetSpawnWorldPoint(LevelManager.instance.level, LevelManager.instance.worldData.globalWorldPoints.IndexOf(this));
		// The spawn position is taken from the transform, so it reflects any move made in Awake.
		location.spawnPos = transform.position;
	}
}
