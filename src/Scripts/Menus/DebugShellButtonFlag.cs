/*
 * A debug list entry for one inventory slot: it shows the item's icon, name, category and amount,
 * and Select hands the slot to its list.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugShellButtonFlag : ButtonFlag {

    public TextMeshProUGUI amountText;

    public Image thumbnail;

    public DebugShellList list;

    public InventoryData.InventorySlot item;

    public void Initialize(DebugShellList list, InventoryData.InventorySlot item) {
        this.list = list;
        this.item = item;
        thumbnail.sprite = item.LookupItem().GetIcon();
        // The text reads like "Name(Category)- 3".
        amountText.text = item.LookupItem().displayName + "(" + item.LookupItem().category.ToString() + ")" + "- " + item.amount.ToString();
    }


    public void Select() {
        // The value is stored before SelectShell runs, so the list reads the new slot.
        list.selectedValue = item;
        list.SelectShell();
    }

    public void Click() {

    }
}
