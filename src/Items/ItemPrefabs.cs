using UnityEngine;

// The prefabs every item shares: its sparkle and the note that it was collected.
[CreateAssetMenu(menuName = "Game Data/Inventory/Item Prefabs")]
public class ItemPrefabs : ScriptableObject
{
    public static ItemPrefabs main;
    public GameObject GenericParticles;
    public GameObject ItemCollectedNotification;

    public void OnEnable()
    {
        main = this;
    }
}
