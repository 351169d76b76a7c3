/*
 * A shop kind whose affordable-item check is the moon sigil check in StoreSaveData.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewShopData", menuName = "Game Data/Shop/ShopData (Stowaway Upgrade)")]
public class ShopDataStowawayUpgrade : ShopDataBase
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool HasAffordableItem()
    {
        return StoreSaveData.HasAffordableItemMoonSigils();
    }
}
