using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

[ExecuteAlways]
public class WorldPoint : MonoBehaviour {
	[BoxGroup("Setup")]
	public LayerMask layerMask;
	[BoxGroup("Setup")]
	public LoadingZone loadingGate;

	public void Awake()
	{
		if (loadingGate.loadInScene != AreaManager.instance.GetCurrentScene())
		{
			transform.position = loadingGate.worldPointPosition;
		}
	}
}
