/*
 * Holds the list of every collectible item and gives static access to it. An enabled asset
 * registers itself as instance, and PopulateList overwrites the list's fields from a JSON text
 * asset in Resources. staticList runs that reload on each read, then returns instance's list, or
 * null while no instance is registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Inventory/InventoryMasterList")]
public class InventoryMasterList : ScriptableObject
{
    public List<CollectableItemData> _inventoryList;

    public static List<CollectableItemData> staticList
    {
        get
        {
            PopulateList();

            if (instance != null)
                return instance._inventoryList;
            return null;
        }
    }

    public static InventoryMasterList instance;

    public static string dataFolder = "Game Data";
    public static string inventoryFolder = "Inventory";


    public void OnEnable()
    {
        instance = this;
    }

    public void OnDisable()
    {
        instance = null;
    }

    [Button]
    public void TestStaticMasterlist()
    {
        Debug.Log(staticList.Count);
    }

    /// <summary>
    /// Falls back to the first loaded asset when none is registered; with none loaded the [0] index
    /// throws.
    /// </summary>
    public static InventoryMasterList LoadMaster()
    {
        InventoryMasterList master = instance ?? Resources.FindObjectsOfTypeAll<InventoryMasterList>()[0];

        return master;
    }

    [Button]
    public static void PopulateList()
    {
        InventoryMasterList list = null;
        if (instance == null)
        {
            list = Resources.FindObjectsOfTypeAll<InventoryMasterList>()[0];
        }
        else
        {
            list = instance;
        }
        
        var jsonarray = Resources.Load<TextAsset>("Singletons/inventory_items");
        JsonUtility.FromJsonOverwrite(jsonarray.text, list);
    }
}
