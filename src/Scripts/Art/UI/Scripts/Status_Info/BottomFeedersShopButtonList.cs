/*
 * Builds the shop list from the items owned by the shop point's pool. Each owned item that has a
 * matching prefab is marked as inventory, its spawned objects are hidden, and it is added to the
 * list; indices below four also switch on an animator flag. When a purchase happens, the parent
 * display is asked to update.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BottomFeedersShopButtonList : ShopButtonList
{
    public List<ShopItemPrefab> shopItemPrefabs;

    public override void SpawnCapsules()
    {
        var display = FindFirstObjectByType<BottomfeedersPurchaseDisplay>(FindObjectsInactive.Include);
        var shopPoint = FindFirstObjectByType<BottomFeedersInteraction>(FindObjectsInactive.Include);
        // With no shop interaction in the scene, nothing is added.
        if(shopPoint == null) return;
        var bottomFeedersPool = shopPoint.pool;
        List<string> anims = new List<string>{"item1", "item2", "item3", "itemweird"};
        for (int i = 0; i < bottomFeedersPool.ownedItems.Count; i++)
        {
            // Matches items by reference; an owned item with no prefab is skipped.
            var item = shopItemPrefabs.FirstOrDefault(it=>it.shopItem == bottomFeedersPool.ownedItems[i]);
            if(item != null)
            {
                item.isInventory = true;
                InitializeItem(item.shopItem);
                listElements.Add(item);
                // Only four animation names exist. The index counts every owned item, including
                // skipped ones, so a flag belongs to a pool position.
                if(i < 4) display.animator.SetBool(anims[i], true);
            }
        }
    }

    public void InitializeItem(ShopItem item)
    {
        for (int j = 0; j < item.mySpawnedObjects.Count; j++)
        {
            item.mySpawnedObjects[j].SetActive(false);
        }
    }

    public override void OnPurchased(ShopButtonFlag button)
    {
        var purchasePoint = GetComponentInParent<BottomfeedersPurchaseDisplay>();
        print(purchasePoint);
        if(purchasePoint != null)
        {
            purchasePoint.UpdateItem();
        }
    }
}
