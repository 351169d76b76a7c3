using System;
using System.Collections.Generic;
using UnityEngine;

// The Bottom Feeders' shop point; its pool holds the items they own and offer
public class BottomFeedersInteraction : MonoBehaviour
{
    [Serializable]
    public class ItemPool
    {
        public List<ShopItem> ownedItems = new List<ShopItem>();
    }

    public ItemPool pool = new ItemPool();
}
