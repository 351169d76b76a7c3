/*
 * Collectible type that adds no data or behaviour to the base item and can be created as its own
 * asset.
 */
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Inventory/HiddenItemData")]
public class HiddenCollectable : CollectableItemData
{
}
