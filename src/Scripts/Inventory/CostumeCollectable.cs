/*
 * Collectible whose costume is found in global settings by matching costume name to summaryIndex,
 * or null when none matches.
 */
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Inventory/Costume Collectable")]
public class CostumeCollectable : CollectableItemData
{
    public Costume costumeData
    {
        get
        {
            return GlobalSettings.settings.costumes.Find(c => c.name == summaryIndex);
        }
    }
}
