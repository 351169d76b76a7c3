using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// Data 'container' to hold all the necassary data for enemy rewards or item spawns.
/// </summary>
[CreateAssetMenu(fileName = "NewDropData", menuName = "Game Data/DropData")]
public class DropData : ScriptableObject
{
	#region Inspector

	/// <summary>
	/// Inverse chance of item dropping (x in Drop)
	/// </summary>
	public int dropChance;

	public ItemDrop[] dropTable;

	/// <summary>
	/// Whether the dropped items despawn once the player leaves their scene
	/// </summary>
	public bool despawnOnLeavingScene;

	#endregion

	#region Methods

	/// <summary>
	/// Picks a random number (with range), selects an item drop, and converts to RollResult struct to be read by other scripts. 
	/// </summary>
	public RollResult Roll()
	{
		// Integer Range excludes the max, and the roll passes only on dropChance / 2. A dropChance
		// of 4 rolls 0–3 and passes on 2, a 1-in-4 chance. A dropChance of 0 or 1 always passes.
		int roll = UnityEngine.Random.Range(0, dropChance);
		bool success = DoesRollPass(roll, dropChance);

		RollResult result = new RollResult()
		{
			success = success,
			itemSelected = -1
		};

		if (!success)
		{
			return result;
		}
		else
		{
			int[] weights = CollectWeights(dropTable);
			// This can still be -1 on a pass when the table is empty.
			result.itemSelected = GetRandomWeightedIndex(weights);
		}

		return result;
	}

	/// <summary>
	/// Returns random integer passes
	/// </summary>
	public static bool DoesRollPass(int roll, int DropChance)
	{
		return (roll == DropChance / 2);
	}

	/// <summary>
	/// Given a selected item by 
	/// </summary>
	public GameObject DropSelection(int select)
	{
		return dropTable[select].obj;
	}

	/// <summary>
	/// Returns an int array containing all weights. To be used with GetRandomWeightedIndex
	/// </summary>
	public int[] CollectWeights(ItemDrop[] table)
	{
		int[] ret = new int[table.Length];

		int index = 0;
		foreach (ItemDrop drop in table)
		{
			ret[index] = drop.weight;
			index++;
		}

		return ret;
	}

	/// <summary>
	/// Selects an item from a group of weighted items.
	/// </summary>
	public int GetRandomWeightedIndex(int[] weights)
	{
		if (weights == null || weights.Length == 0) return -1;

		float w;
		float t = 0;
		int i;
		for (i = 0; i < weights.Length; i++)
		{
			w = weights[i];
			if (w >= 0f && !float.IsNaN(w))
			{
				t += weights[i];
			}
			else
			{
				// Negative entries are zeroed in the caller's array.
				weights[i] = 0;
			}
		}

		float r = UnityEngine.Random.value;
		float s = 0f;

		for (i = 0; i < weights.Length; i++)
		{
			s += weights[i];
			// Weights {1, 3} give t = 4, so r up to 0.25 picks 0 and anything above picks 1. With
			// all-zero weights s / t is NaN and the method returns -1.
			if (s / t >= r)
			{
				return i;
			}
		}

		return -1;
	}
	#endregion

}
