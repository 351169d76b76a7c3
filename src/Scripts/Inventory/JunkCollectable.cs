using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Inventory/Item")]
public class JunkCollectable : CollectableItemData
{
    // As a cost entry: the item asked for and how many
    public CollectableItemData itemData;
    public int amount;

    public JunkCollectable() { }

    /// <summary>
    /// Only fills the cost pair; the inherited item fields keep their defaults.
    /// </summary>
    public JunkCollectable(CollectableItemData itemData, int amount)
    {
        this.itemData = itemData;
        this.amount = amount;
    }
}
