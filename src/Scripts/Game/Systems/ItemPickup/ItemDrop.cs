using System;
using UnityEngine;

/// <summary>
/// One entry of a DropData table: the object dropped and its weight against the other entries.
/// </summary>
[Serializable]
public class ItemDrop
{
	public GameObject obj;
	public int weight = 1;
}

/// <summary>
/// The outcome of DropData.Roll: whether anything drops, and the index of the table entry chosen (-1 if none).
/// </summary>
public struct RollResult
{
	public bool success;
	public int itemSelected;
}
