using UnityEngine;

// A moon snail shell the player found, kept in the inventory's moonsnail history
[CreateAssetMenu(menuName = "Game Data/Inventory/Moonsnail Collectable")]
public class MoonsnailCollectable : CollectableItemData
{
}
