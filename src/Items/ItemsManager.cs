/*
 * Keeps a single manager that is created on demand. It marks a named item or its data as acquired
 * in the current save's inventory and hands back one InventoryItem per inventory slot.
 */
using System.Collections.Generic;
using UnityEngine;

// Marks items obtained in the current save's inventory and keeps the obtained ones.
public class ItemsManager : MonoBehaviour
{
    static ItemsManager _instance;

    public static ItemsManager instance
    {
        get
        {
            // The first read with no manager in place creates a GameObject that carries one.
            return _instance != null ? _instance : _instance = new GameObject("ItemsManager").AddComponent<ItemsManager>();
        }
    }

    public readonly List<InventoryItem> items = new List<InventoryItem>();

    public void Awake()
    {
        _instance = this;
    }

    public InventoryItem SetItemObtained(string itemName)
    {
        return SetItemObtained(InventoryData.LookupItem(itemName));
    }

    public InventoryItem SetItemObtained(CollectableItemData data)
    {
        if (data == null) return null;
        InventoryData inv = CrabFile.current.inventoryData;
        // An item is added only when it has no slot yet, so repeated calls don't raise its amount.
        if (inv[data] == null) inv.AdjustAmount(data, 1);
        InventoryData.InventorySlot slot = inv[data];
        if (slot == null) return null;
        slot.hasBeenAcquired = true;
        // Looking up by slot means a second call returns the same wrapper instead of adding
        // another.
        InventoryItem item = items.Find(i => i.slot == slot);
        if (item == null) items.Add(item = new InventoryItem(slot, data));
        return item;
    }
}
