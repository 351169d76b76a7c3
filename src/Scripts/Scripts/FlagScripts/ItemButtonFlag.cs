/*
 * A shop list entry for an inventory slot. Initialize binds the slot and its item data and fills
 * the icon, name and stock. Selecting it asks the list to update its buyout.
 */
using UnityEngine;

public class ItemButtonFlag : ListedButtonFlag
{
    [HideInInspector] public ShopButtonList list;

    public void Initialize(ShopButtonList list, InventoryData.InventorySlot item)
    {
        this.list = list;
        this.item = item;
        this.collectable = item.itemData;
        this.UpdateDisplay();
    }

    public void Select()
    {
        this.list.UpdateBuyout(this);
    }
}
