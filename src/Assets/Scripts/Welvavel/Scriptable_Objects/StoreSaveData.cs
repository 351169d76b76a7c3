/*
 * Keeps per-shop purchase totals: shopLists holds one SaveShopData per ShopID, each a list of item
 * IDs with counts, and SavePurchase finds a shop by casting its ShopID to an array index. The
 * array order from CreateNewArray must therefore match the enum order; ShopID.Max has no entry,
 * and passing it indexes past the end of the array.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Game Data/StoreSaveData")]
public partial class StoreSaveData : ScriptableObject
{
    public enum ShopID
    {
        PrawnShop,
        TopodaShop,
        StowawayShop,
        ShellfishDesires,
        LostStowaways,
        Max
    }

    public SaveShopData[] shopLists = SaveShopData.CreateNewArray();

    [Button]
	public void Init()
	{

	}

    [Button]
    public void ResetShopList()
    {
        // Empties each shop's sales list but keeps the shop entries and their IDs.
        foreach (var shopList in shopLists)
        {
            shopList.sales.Clear();
        }
    }

    public void SavePurchase(ShopID s, string item, int amount)
    {
        // Example: buying 2 and then 3 of the same item ID leaves one entry with count 5; an ID
        // not yet listed is appended with the given amount.
        var i = shopLists[(int)s].GetIndex(item);
        if (i != -1)
            shopLists[(int)s].sales[i].count += amount;
        else
            shopLists[(int)s].sales.Add(new SaleData { itemID = item, count = amount });
    }


    [System.Serializable]
    public class SaveShopData
    {
        /// <summary>
        /// FormerlySerializedAs lets data saved under the older field names still load into shopId.
        /// </summary>
        [FormerlySerializedAs("storeIDID")]
        [FormerlySerializedAs("storeID")]
        [Label("TEST")]
        public ShopID shopId;
        public List<SaleData> sales = new List<SaleData>();

        public static SaveShopData[] CreateNewArray()
        {
            return new SaveShopData[5]
            {
                new SaveShopData{shopId = ShopID.PrawnShop},
                new SaveShopData{shopId = ShopID.TopodaShop},
                new SaveShopData{shopId = ShopID.StowawayShop},
                new SaveShopData{shopId = ShopID.ShellfishDesires},
                new SaveShopData{shopId = ShopID.LostStowaways},
            };
        }
    
        public int GetIndex(string index)
        {
            // Matches by exact string equality and returns -1 when the item has no entry yet.
            return sales.FindIndex(x => x.itemID == index);
        }
    }
    
    [System.Serializable]
    public class SaleData
    {
        public string itemID;
        public int count;
    }
}
