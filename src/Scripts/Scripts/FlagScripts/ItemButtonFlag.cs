using UnityEngine;

public class ItemButtonFlag : ListedButtonFlag
{
    [HideInInspector] public InventoryList list;

    public void Initialize(InventoryList list, InventoryData.InventorySlot item)
    {
        this.list = list;
        this.item = item;
        this.collectable = item.itemData;
        this.UpdateDisplay();
    }

    public void Select()
    {
        this.list.inventory.UpdateHoverItem(this.item);
    }
}
