/*
 * Every physics step, tests a sphere at a rotated offset from the transform to decide whether the
 * owning character touches something other than its own colliders. It records that object's layer,
 * tag, surface normal and height, and tells moving platforms when the ground object changes. With
 * testWater set, it also tracks which liquid triggers the sphere touches and sends enter and exit
 * calls only on changes. Awake must run before FixedUpdate, because it fills the self-collider
 * array and the liquid lists.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using ReadOnly = NaughtyAttributes.ReadOnlyAttribute;

public class GroundDetector : MonoBehaviour
{
	public Character cachedCharacter;

	public bool isMainGroundDetector;

	public bool debugPrints;

	public float radius;

	public bool testGround;

	public bool testWater;

	public Vector3 offset;

	[ReadOnly]
	public Vector3 groundNormal;

	[ReadOnly]
	public float groundHeight;

	[SerializeField]
	[ReadOnly]
	public bool overlap;

	public bool runIgnoreSelfMethod;

	public string groundTag;

	public GameObject groundObject;

	public int groundLayer;

	public Terrain terrainInGroundObjectBackingField;

	public Transform cachedSelfTransform;

	public bool lookedForCachedSelfTransform;

	public RaycastHit hitInfo;

	public bool _overlapCurrent;

	public static List<GroundDetector> allGroundDetectors;

	public static List<GroundDetector> nonImportantGroundDetectors;

	public static int index;

	public const int N = 5;

	public static int groundCastIndex;

	public static bool arraysInitialized;

	public static NativeArray<RaycastHit> groundCastHits;

	public static NativeArray<RaycastCommand> groundCasts;

	public static List<GroundDetector> queuedGroundDetectors;

	public static JobHandle raycastJobHandle;

	public Collider[] _pc;

	[SerializeField]
	[ReadOnly]
	public Collider[] terrainSphereResult;

	public Collider[] waterColliders;

	public GameObject previousGroundObject;

	public int detectorCastIndex;

	public bool playerVerticalPositionFailsafe;

	[ShowIf("playerVerticalPositionFailsafe")]
	public Transform highPoint;

	[ShowIf("playerVerticalPositionFailsafe")]
	public Transform lowPoint;

	public Vector3 playerVerticalPositionFailsafeDistance;

	public RaycastHit failSafeHit;

	public List<ILiquidCollider> currentLiquidColliders;

	public List<ILiquidCollider> newLiquidColliders;

	public bool grounded { get { return overlap; } }

	/// <summary>
	/// Read after a step, this is true only when the step found ground after a step that found
	/// none. Before any ground test, previousGroundObject is also null.
	/// </summary>
	public bool justGrounded { get { return overlap && previousGroundObject == null; } }

	public Transform selfTransform
	{
		get
		{
			// The transform is looked up once and reused; the flag, not a null check, marks the
			// lookup as done.
			if (!lookedForCachedSelfTransform)
			{
				cachedSelfTransform = transform;
				lookedForCachedSelfTransform = true;
			}
			return cachedSelfTransform;
		}
	}

	public void Awake()
	{
		if (cachedCharacter == null) cachedCharacter = GetComponentInParent<Character>();
		// With no Character among the parents, _pc is empty, so none of the character's own
		// colliders are excluded from the ground test.
		_pc = cachedCharacter != null ? cachedCharacter.GetComponentsInChildren<Collider>() : new Collider[0];
		currentLiquidColliders = new List<ILiquidCollider>();
		newLiquidColliders = new List<ILiquidCollider>();
	}

	public void FixedUpdate()
	{
		// The offset turns with the object, so (0,-1,0) stays one unit along its local down even
		// when it is tilted.
		Vector3 origin = selfTransform.position + selfTransform.rotation * offset;
		if (testGround)
		{
			// Saved before the sphere test, so that the change check below and justGrounded can
			// compare the old ground with the new.
			previousGroundObject = groundObject;
			terrainSphereResult = Physics.OverlapSphere(origin, radius, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
			_overlapCurrent = false;
			// The first collider not on the character wins; the array order from OverlapSphere
			// decides which one when several touch.
			foreach (Collider c in terrainSphereResult)
				if (System.Array.IndexOf(_pc, c) < 0)
				{
					_overlapCurrent = true;
					groundObject = c.gameObject;
					break;
				}
			overlap = _overlapCurrent;
			// Layer and tag keep their last values when nothing is touched; only groundObject is
			// cleared.
			if (!overlap) groundObject = null;
			else
			{
				groundLayer = groundObject.layer;
				groundTag = groundObject.tag;
			}
			// The ray starts radius above origin and runs 3 times radius, so with radius 0.5 it
			// covers from 0.5 above to 1 below the origin. A miss, or a hit on the character's own
			// collider, resets the normal to up but leaves groundHeight at its old value.
			if (Physics.Raycast(origin + Vector3.up * radius, Vector3.down, out hitInfo, radius * 3f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore) && System.Array.IndexOf(_pc, hitInfo.collider) < 0)
			{
				groundNormal = hitInfo.normal;
				groundHeight = hitInfo.point.y;
			}
			else groundNormal = Vector3.up;
			// A moving platform carries what lands on it until it leaves
			if (groundObject != previousGroundObject && MovingPlatform.ALLPLATFORMOBJECTS != null)
			{
				// Exit is sent before entry, and each only when its side is non-null. Stepping
				// straight from one platform onto another therefore gives both calls, in that
				// order.
				if (previousGroundObject != null)
					MovingPlatform.TrySendPlatformExitMessage(previousGroundObject, cachedCharacter);
				if (groundObject != null)
					MovingPlatform.TrySendPlatformEntryMessage(groundObject, cachedCharacter);
			}
			if (debugPrints && groundObject != previousGroundObject) Debug.Log(name + " ground: " + (groundObject != null ? groundObject.name : "none"));
		}
		// Liquids are tested at the same origin even when testGround is off.
		if (testWater) UpdateLiquids(origin);
	}

	public void UpdateLiquids(Vector3 origin)
	{
		// Gathers this step's liquid triggers; several colliders on one liquid give a single
		// entry.
		newLiquidColliders.Clear();
		waterColliders = Physics.OverlapSphere(origin, radius, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide);
		foreach (Collider c in waterColliders)
			if (c.isTrigger && c.TryGetComponent(out ILiquidCollider liquid) && !newLiquidColliders.Contains(liquid)) newLiquidColliders.Add(liquid);
		// Entry goes to liquids that are new this step, exit to those no longer touched; a liquid
		// in both lists gets neither call.
		foreach (ILiquidCollider l in newLiquidColliders)
			if (!currentLiquidColliders.Contains(l)) l.OnEntityEnter(cachedCharacter);
		foreach (ILiquidCollider l in currentLiquidColliders)
			if (!newLiquidColliders.Contains(l)) l.OnEntityExit(cachedCharacter);
		// Swapping reuses both lists instead of allocating; the old current list becomes the
		// scratch list that the next call clears.
		List<ILiquidCollider> swap = currentLiquidColliders;
		currentLiquidColliders = newLiquidColliders;
		newLiquidColliders = swap;
	}
}
