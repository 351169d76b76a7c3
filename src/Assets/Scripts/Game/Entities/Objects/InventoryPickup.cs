/*
 * Obtaining the pickup marks its inventory item as obtained, by name or by JunkCollectable data.
 * For a returned item it clears the item's pickup script and raises the level quota by the item's
 * class value times 100, then destroys the pickup.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class InventoryPickup : Item
{
    public bool useName = false;
    public string itemName;

    public JunkCollectable itemData;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ObtainItem()
    {
        base.ObtainItem();
        InventoryItem item = null;

        if (useName)
        {
           item = ItemsManager.instance.SetItemObtained(itemName);
        }
        else
        {
            item = ItemsManager.instance.SetItemObtained(itemData);
        }

        if(item != null)
        {
            item.interpreted.pickupScript = InventoryPickup.scriptInterpret.NONE;
            item.UpdateScript(item.interpreted);

            // Example: a class value of 3 adds 300.
            LevelManager.instance.ChangeQuotaResult((int)item.Class.value * 100);
        }

        Destroy(gameObject);
    }
}
