using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Inventory/Item")]
public class JunkCollectable : CollectableItemData
{
}
