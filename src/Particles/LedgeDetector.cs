/*
 * Measures the drop at points around an object. It casts straight down from a point offset in the
 * object's local axes, then shifted along a direction. It returns the hit distance only when the
 * hit is a Terrain; anything else returns 9999.
 */
using UnityEngine;
using NaughtyAttributes;
using System.Linq;

public class LedgeDetector : MonoBehaviour
{
	[OnValueChanged("InitOffsetPoint")]
	public Vector3 offset;
	public float debugHeight;
	public Vector3 offsetPoint;
	public float castStartingHeight;
	public bool ignoreWater;
	public Transform cachedSelfTransform
    {
        get
        {
			if (_transform == null) _transform = transform;
			return _transform;
		}
		set => _transform = value;
    }
	public Transform _transform;

	public RaycastHit raycastHit;

	public bool detectedWater;

	/// <summary>
	/// The first Awake builds this static mask once, and every detector then shares it.
	/// </summary>
	public static bool setUpMask;
	public static LayerMask enviroAndWaterMask;

	public void Awake()
	{
		InitOffsetPoint();

		if (!setUpMask)
		{
			setUpMask = true;
			enviroAndWaterMask = LayerMask.GetMask(new string[] { "Ground", "EnvironmentMedium", "OceanSurfaceRaycast", "Pillar", "Platform", "EnvironmentDestructible" });
		}
	}

	public void InitOffsetPoint()
    {
		// The offset is applied along the transform's own axes. An offset of (1, 2, 0) means two
		// units along up and one along right.
		offsetPoint = cachedSelfTransform.position + cachedSelfTransform.up * offset.y + cachedSelfTransform.right * offset.x + cachedSelfTransform.forward * offset.z;
	}

	// Raycasts down from a pos in dir by distance and returns the raycastHit.distance if terrain is hit within castStartingHeight, otherwise 9999
	public float GetLedgeHeight(Vector3 dir, float distance, bool detectWater=false, bool debug=false)
	{
		InitOffsetPoint();
		// The cast runs castStartingHeight long. detectWater picks a mask that includes the ocean
		// surface raycast layer.
		bool gotHit = Physics.Raycast(offsetPoint + dir * distance, Vector3.down, out raycastHit, castStartingHeight, detectWater ? enviroAndWaterMask : GameManager.GetTerrainDetectionLayermask(), QueryTriggerInteraction.Ignore);
		// A zero distance, a distance of 1000 or more, or a hit without a Terrain component all
		// count as no ledge and give 9999.
		if (gotHit && raycastHit.collider != null && raycastHit.distance != 0 && raycastHit.distance < 1000f && raycastHit.collider.gameObject.TryGetComponent(out Terrain terrain))
		{
			return raycastHit.distance;
		}
        else
        {
			return 9999f;
		}
	}

	public void OnDrawGizmosSelected()
	{
		// Sets the transform directly so gizmos draw in the editor without relying on Awake.
		cachedSelfTransform = gameObject.transform;

		InitOffsetPoint();

		Gizmos.color = Color.red;
		Gizmos.DrawSphere(offsetPoint, 0.2f);
	} 
}
