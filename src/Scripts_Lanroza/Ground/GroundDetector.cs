using System.Collections.Generic;
using NaughtyAttributes;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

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
}
