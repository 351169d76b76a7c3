/*
 * Shows the obtained hook in the inventory HUD, shaking it when the player is underwater, and
 * rolls a rarity from 1 to 4.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;

public class BarbedHookItem : Item
{
    public int ItemID;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ObtainItem()
    {
        // Without an InventoryHUD instance, nothing is shown.
        if (InventoryHUD.Instance != null)
        {
            InventoryHUD.Instance.visualizedItem.gameObject.SetActive(true);
            InventoryHUD.Instance.visualizedItem.items = InventoryHUD.Instance.targets;
            InventoryHUD.Instance.visualizedItem.ChangeItemVisibility(ItemID);
            if (Player.instance.Underwater)
            {
                InventoryHUD.Instance.visualizedItem.ShakeObject(
                    InventoryHUD.Instance.visualizedItem.targetedItem
                    );
            }
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetRarity()
    {
       // A random index in [0, ThresholdValue) passes through ClampIndex; cases 0 to 3 map to
       // rarity 1 to 4, and any other value falls back to 1.
       switch (ItemPickup.ClampIndex(UnityEngine.Random.Range(0, ItemPickup.ThresholdValue)))
       {
            case 0:
                return 1;
            case 1:
                return 2;
            case 2:
                return 3;
            case 3:
                return 4;
            default:
                return 1;
       }
    }
}
