using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// <para>ScriptableObject data asset for a specific collectible item, inherited by things like costumes and stowaways</para>
/// <para>Has a list on <see cref="InventoryMasterList"/> instance, located at Assets/Game Data/Inventory/Master Item List</para>
/// </summary>
public class CollectableItemData : ScriptableObject
{
    /// <summary>
    /// Declared order matters: None sits between Rare and Epic, so checks such as rarity &gt;
    /// Rarity.None count Epic and Legendary but not Common, Uncommon or Rare.
    /// </summary>
    public enum Rarity { Common, Uncommon, Rare, None, Epic, Legendary }
    public enum ShowStopperType {
        FirstTimeOnly, // Only show for the first pickup
        Always,        // Always show popup
        Never          // Never show popup
    }
    public enum CollectGroupMode { Stack, CollectOnce }
    
    [Localized]
    [BoxGroup("Collectable"), DisableIf("BlockLOCEdit")]
    public string displayName; // dont mess with this is the key name for the csv file
    [Localized]
    [BoxGroup("Collectable"), DisableIf("BlockLOCEdit")]
    public string summaryIndex;
    [BoxGroup("Collectable"), DisableIf("BlockLOCEdit"), TextArea(2, 25), HideInInspector]
    public string summary; // this isnt used anymore, might be useful in the future, dont know
    [BoxGroup("Collectable"), DisableIf("BlockLOCEdit"), SerializeField, ShowAssetPreview(64, 64)]
    public Sprite icon;
    [HideIf("isBundle")]
    [BoxGroup("Collectable")]
    public int max = 1;
    [BoxGroup("Collectable")] // when this is checked it should become a bundle type of collectable
    public bool isBundle;
    [ShowIf("isBundle")]
    [BoxGroup("Collectable")]
    public CollectableItemData[] bundledObjects;
    [BoxGroup("Collectable")]
    public bool isUnique;
    [BoxGroup("Collectable")]
    public ShowStopperType showStopperType;
    [BoxGroup("Collectable")]
    public int clipSaleCost;
    [BoxGroup("Collectable")]
    public Rarity rarity;
    [BoxGroup("Collectable")]
    public CollectGroupMode groupMode;
    [BoxGroup("Collectable")]
    public ItemCategory category;
    // The umami crystals the item is worth
    public int umamiWorth;
    // A map piece, a recipe, something eaten; how hard the item is to fish up
    public bool isMap, isRecipe, isFood;
    public EnemyStats enemyStats;
    // The model spawned when a stowaway doubles a pickup
    public GameObject lodGO_instance;

    // The item's numbers by field name (the shell table reads them)
    [System.NonSerialized] public System.Collections.Generic.Dictionary<string, float> properties = new System.Collections.Generic.Dictionary<string, float>();

    /// <summary>
    /// Rebuilds the map from every public int or float instance field of the runtime type, subclass
    /// fields included. Ints are stored as floats, e.g. max = 3 becomes properties["max"] = 3f.
    /// </summary>
    public void InitProperties()
    {
        // Cleared first so no entry from an earlier call is left behind.
        properties.Clear();
        foreach (var f in GetType().GetFields())
            if (f.FieldType == typeof(int) || f.FieldType == typeof(float)) properties[f.Name] = System.Convert.ToSingle(f.GetValue(this));
    }

    public static System.Collections.Generic.List<ItemCategory> GetCategories()
    {
        // Builds a new list on every call, so callers can change it without touching anything
        // shared.
        return new System.Collections.Generic.List<ItemCategory>((ItemCategory[])System.Enum.GetValues(typeof(ItemCategory)));
    }

    /// <summary>
    /// The id is the display name, so two assets with the same displayName cannot be told apart by
    /// any name lookup.
    /// </summary>
    public string uniqueID { get { return displayName; } }

    public virtual bool isStowaway { get { return false; } } // set as true for stowaways to trigger "isequipped" checks


    public virtual bool BlockLOCEdit() { return false; }

    public virtual void Obtain() // called when we add this object to our inv
    {
    }
    
    public virtual string GetSummaryIndex()
    {
        return summaryIndex;
    }
    public virtual string GetNameIndex()
    {
        return displayName;
    }
    public virtual string GetLocalizedName()
    {
        return GemLocalization.GetAndReplace(displayName);
    }
    public virtual string GetLocalizedDesc()
    {
        return GemLocalization.GetAndReplace(summaryIndex);
    }

    public virtual Sprite GetIcon()
    {
        return icon;
    }
    
    public InventoryData.InventorySlot GetInventorySlot()
    {
        // Looks up by displayName in the current save's inventory; null when that save has no slot
        // with this name.
        return CrabFile.current.inventoryData[this];
    }
}
