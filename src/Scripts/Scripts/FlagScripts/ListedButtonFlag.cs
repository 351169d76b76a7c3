/*
 * Base class for list entries that show a collectable's icon and name and a stock count taken from
 * an inventory slot. UpdateDisplay refreshes all three, and subclasses override UpdateStock to
 * style the count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ListedButtonFlag : ButtonFlag
{
    public TextMeshProUGUI amountText;
    public Image icon;
    public InventoryData.InventorySlot item;
    public CollectableItemData collectable;

    /// <summary>
    /// Both item and collectable must be set before this runs, since each part reads one of them.
    /// </summary>
    public void UpdateDisplay()
    {
        this.UpdateIcon();
        this.UpdateName();
        this.UpdateStock();
    }

    public virtual void UpdateStock()
    {
        this.amountText.text = this.item.amount.ToString();
    }

    public void UpdateName()
    {
        this.label.text = this.collectable.name;
    }

    public void UpdateIcon()
    {
        this.icon.sprite = this.collectable.icon;
    }

}
