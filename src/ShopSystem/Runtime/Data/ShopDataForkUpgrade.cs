/*
 * A shop kind whose affordable-item check is the fork upgrade check in StoreSaveData.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewShopData", menuName = "Game Data/Shop/ShopData (Fork Upgrade)")]
public class ShopDataForkUpgrade : ShopDataBase
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool HasAffordableItem()
    {
        return StoreSaveData.HasAffordableItemForkUpgrade();
    }
}
