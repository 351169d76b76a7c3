using System.Collections.Generic;
using UnityEngine;

// Drops the items waiting for ground under them onto it: each is retried every frame until it lands or its time runs out.
public class ItemManager : MonoBehaviour
{
    static ItemManager _main;

    public static ItemManager main
    {
        get
        {
            return _main != null ? _main : _main = new GameObject("ItemManager").AddComponent<ItemManager>();
        }
    }

    public static readonly Dictionary<Item, float> raycastAttempts = new Dictionary<Item, float>();
    public float raycastUntilTime = 10f;
    public bool raycastDestroySelf = true;

    public void Awake()
    {
        _main = this;
    }

    public void RaycastToItem(Item item)
    {
        if (!raycastAttempts.ContainsKey(item))
            raycastAttempts[item] = Time.time;
        Item.TryRaycastItem(item);
    }

    public void Update()
    {
        foreach (Item item in Item.waitingForRaycastList.ToArray())
        {
            if (item == null)
                Item.waitingForRaycastList.Remove(item);
            else
                Item.TryRaycastItem(item);
        }
    }
}
