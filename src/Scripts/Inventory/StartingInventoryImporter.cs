using System.Collections.Generic;
using UnityEngine;

// A scene's starting items, written into a new inventory
public class StartingInventoryImporter : MonoBehaviour
{
    public List<InventoryData.InventorySlot> startingItems = new List<InventoryData.InventorySlot>();

    public void Pull(InventoryData inventory)
    {
        foreach (var item in startingItems)
            inventory.SetAmount(item.name, item.amount);
    }
}
