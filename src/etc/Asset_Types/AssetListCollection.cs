/*
 * Holds shared game asset references plus per-category item counts and per-level umami totals.
 * InitAll resets that state: InitShells prepares the collectable data of every listed and unlisted
 * shell, InitItemTracking builds one empty counter per item category, and InitUmamiTracking sizes
 * the per-level array to the world list. TrackItem needs both trackers to exist, since it indexes
 * itemTracking by category position and adds umami to a level slot. ToCSV lays out shell
 * properties grouped by weight class, and a button logs the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using NaughtyAttributes;


[CreateAssetMenu(menuName = "Meta Data/Asset List Collection")]
public class AssetListCollection : ScriptableObject
{
	public List<Shell> shells;

	public List<Shell> unlistedShells;

	public List<ShellCollectable> inventoryShells;

	public GameObject moonjellyPlatformPrefab;
	public GameObject moonjellyPoint;
	public GameObject moonjellyRespawnPrompt;
	public GameObject dispatchInteractPrefab;
	
	public GameObject wackableDecoyPrefab;
	
	public GameObject noClipPrefab;

	public float[] NoneSomeLotsSpeed;

	public static int[] InsuranceTiers;

	public GameObject chumPrefab;

	public GameObject lanternfishPrefab;
	public GameObject fredrickPrefab;
	public SkillTreeData[] skillTreeData;

	public ItemTracking[] itemTracking;

	public UmamiTracking totalUmamiCrystals;

	public AdaptationCollectable tripwireCollectable, directedTarCollectable, hardPlatesCollectable, crippleWebCollectable,
		speedBubblesCollectable, hedgeHopCollectable, longJumpCollectable;
	
	/// <summary>
	/// Runs FindObjectOfType on every access rather than caching the result, so each use repeats
	/// the search; it yields null when no loaded instance exists.
	/// </summary>
	public static AssetListCollection instance
	{
		get
		{
			return FindObjectOfType<AssetListCollection>();
		}
	}

	public SkillTreeData GetData(SkillTreeUnlocks id)
	{
		foreach(SkillTreeData sktd in skillTreeData)
			if(sktd.skill == id) return sktd;
		return null;
	}


	public void InitAll()
	{
		InitShells();
		InitItemTracking();
		InitUmamiTracking();
	}

	[ContextMenu("Init Shells")]
	public void InitShells()
	{
		foreach( Shell shell in shells )
		{
			var collectableData = ((CollectableItemData)shell.SHELLSTATS.shellCollectable);
			collectableData.InitProperties();
		}
		foreach( Shell shell in unlistedShells )
		{
			var collectableData = ((CollectableItemData)shell.SHELLSTATS.shellCollectable);
			collectableData.InitProperties();
		}
	}

	[Button]
	public void CollectAllCollectableShells()
	{
		foreach( ShellCollectable inventoryShell in inventoryShells )
		{
			CrabFile.current.inventoryData.AdjustAmount(inventoryShell, 1);
		}
	}
	
	/// <summary>
	/// Searches only the shells list, not unlistedShells, and returns the first prefabName match or
	/// null.
	/// </summary>
	public static Shell GetShellPrefab(string ID)
	{
		foreach(Shell shell in instance.shells)
		{
			if(shell.prefabName == ID)
				return shell;
		}

		return null;
	}

	[Button]
	public void PrintShellsToCSV()
	{
		// Sorts the shells list in place, so its order stays changed after the log is printed.
		shells.Sort((a, b) => a.SHELLSTATS.weight.CompareTo(b.SHELLSTATS.weight));

		string csv = ToCSV();

		Debug.Log( csv );
	}

	/// <summary>
	/// The header row is the three reserved columns followed by every property key found on any
	/// shell. Then, for each weight value in enum order that has shells, it writes three marker
	/// rows, one row per shell with a cell per header column, and a closing marker row.
	/// </summary>
	public string ToCSV()
	{
		string[] reservedWords = new string[3]{"weight","material","prefab"};
		string[] labels = new string[3]{"TTTTTTTTTT","----------","**********"};

		List<ShellStats.WEIGHT> zoneTimes = Enum.GetValues(typeof(ShellStats.WEIGHT)).Cast<ShellStats.WEIGHT>().ToList();

		List<string> columns = new List<string>();

		columns.AddRange( reservedWords );

		foreach( Shell shell in shells )
		{
			columns.AddRange( shell.SHELLSTATS.shellCollectable.properties.Keys );
			// Distinct keeps first-seen order: shells with keys {a,b} and {b,c} give
			// weight,material,prefab,a,b,c.
			columns = columns.Distinct().ToList();
		}

		var configLines = new List<string>
		{
			string.Join(",", columns)
		};


		foreach( ShellStats.WEIGHT time in zoneTimes )
		{
			List<Shell> shellGroup = shells.FindAll(shell => shell.SHELLSTATS.weight == time);

			if (shellGroup.Count == 0)
				continue;

			string line0 = "";
			string line1 = "";
			string line2 = "";
			line0 = "This column doesn't matter";
			line1 = $"{labels[0]},{(time)},";
			line2 = $"{labels[1]},{(time)},";

			// Pads the marker rows with one comma per non-reserved column; with six columns, line1
			// becomes TTTTTTTTTT,<weight>,,,, which is six fields.
			for( int i = 3; i < columns.Count; i++ )
			{
				line0 += $",";
				line1 += $",";
				line2 += $",";
			}

			configLines.Add( line0 );
			configLines.Add( line1 );
			configLines.Add( line2 );

			foreach( Shell shell in shellGroup )
			{
				var entry = new List<string>();

				foreach( string column in columns )
				{
					// A property stored under a reserved name wins over the built-in value, and
					// any key a shell lacks becomes an empty cell.
					if( shell.SHELLSTATS.shellCollectable.properties.TryGetValue( column, out float val ) )
					{
						entry.Add( val.ToString() );
					}
					else
						switch( column )
						{
							case "weight":
								entry.Add($"{shell.SHELLSTATS.weight}");
								break;

							case "material":
								entry.Add($"{shell.SHELLSTATS.shellMaterial}");
								break;

							case "prefab":
								entry.Add($"{shell.prefabName}");
								break;

							default:
								entry.Add( "" );
								break;
						}
				}

				configLines.Add( string.Join(",", entry) );
				
			}
			configLines.Add( $"{labels[2]},,,,");
		}

		string csv = "";
	
		foreach(string line in configLines)
		{
			csv += line + "\n";
		}

		return csv;
	}



	#region Data Gathering

	/// <summary>
	/// Shells, internal items and upgrades are rejected with an error. The category's position in
	/// GetCategories picks the counter, the same order CreateNewArray used; a position outside
	/// itemTracking skips counting, but the umami worth is still added, through the static instance
	/// rather than this object.
	/// </summary>
	public void TrackItem(CollectableItemData item, Level currentLevel)
	{
		if (item.category == ItemCategory.Shell
			|| item.category == ItemCategory.Internal
			|| item.category == ItemCategory.Upgrade)
		{
			Debug.LogError("This function is for tracking crystals and minimals.");
			return;
		}

		int categoryIndex = CollectableItemData.GetCategories().IndexOf(item.category);

		if (categoryIndex >= 0 && categoryIndex < itemTracking.Length)
		{
			itemTracking[categoryIndex].TrackItem(item);
		}

		AssetListCollection.instance.totalUmamiCrystals.AddAmount(currentLevel, item.umamiWorth);
	}

	public void InitItemTracking()
	{
		itemTracking = ItemTracking.CreateNewArray();
	}

	public void InitUmamiTracking()
	{
		// Replacing the array zeroes every level's count; total keeps its previous value until
		// CalculateTotal runs.
		totalUmamiCrystals.levels = new int[WorldData.globalWorldData.worlds.Count];
	}

	[Serializable]
	public class UmamiTracking
	{
		public int[] levels;
		public int total;

		public void Init()
		{
			levels = new int[WorldData.globalWorldData.worlds.Count];
		}

		// A level's place among the worlds
		public static int Index(Level level)
		{
			// FindIndex gives -1 for a level no world uses, and the accessors below then throw
			// IndexOutOfRangeException.
			return WorldData.globalWorldData.worlds.FindIndex(w => w.worldChoice == level);
		}

		public int GetAmount(Level level)
		{
			return levels[Index(level)];
		}

		public void SetAmount(Level level, int amount)
		{
			levels[Index(level)] = amount;
			CalculateTotal();
		}

		public void AddAmount(Level level, int amount)
		{
			levels[Index(level)] += amount;
			// Recomputing by a full sum keeps total equal to the array sum after every SetAmount
			// or AddAmount.
			CalculateTotal();
		}

		public void CalculateTotal()
		{
			total = 0;

			for (int i = 0; i < levels.Length; i++)
			{
				total += levels[i];
			}
		}
	}

	[Button]
	public void CalculateTotal()
	{
		totalUmamiCrystals.CalculateTotal();
		Debug.Log($"Umami count = {totalUmamiCrystals.total}");
	}

	#endregion
}
[Serializable]
public class TrackedItem
{
	public string itemName;
	public int count;

	public void AddAmount(int add)
	{
		count += add;
	}
}
[Serializable]
public class ItemTracking
{
	public List<TrackedItem> trackedItems;

	/// <summary>
	/// Creates one ItemTracking with an empty list per category, in GetCategories order, which is
	/// the index TrackItem uses.
	/// </summary>
	public static ItemTracking[] CreateNewArray()
	{
		List<ItemCategory> allCategories = CollectableItemData.GetCategories();
		ItemTracking[] tracking = new ItemTracking[allCategories.Count];

		for(int i = 0; i < tracking.Length; i++)
		{
			tracking[i] = new ItemTracking()
			{
				trackedItems = new List<TrackedItem>()
			};
		}

		return tracking;
	}

	public void TrackItem(CollectableItemData data)
	{
		// Items are matched by display name, so different items sharing a name share one counter;
		// each call adds exactly one.
		TrackedItem trackedItem = trackedItems.Find(item => item.itemName == data.displayName);

		if (trackedItem == null)
		{
			trackedItem = new TrackedItem() { itemName = data.displayName };
			trackedItems.Add(trackedItem);
		}

		trackedItem.AddAmount(1);
	}
}
