/*
 * Component holding a list of spawned Shell objects and an asset list collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShellSpawner : MonoBehaviour
{
	public List<Shell> spawnedShells;
	public AssetListCollection ALC;
}
