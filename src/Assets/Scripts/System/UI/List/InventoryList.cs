/*
 * Fills the list with one capsule per reward in the currency or material list that matches the
 * quest tag. It reuses pooled objects before instantiating new ones under spawnHolder, and
 * ANY_LOST shows nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class InventoryList : PagedButtonList
{
    public ListFromQuestTag type;
    public Transform spawnHolder;
    public List<GameObject> pool = new List<GameObject>();

    public override void SpawnCapsules()
    {
        if (ListFromQuestTag.ANY_LOST == type)
        {
            return;
        }
        foreach (RewardInfo tag in (type == ListFromQuestTag.CURRENCY ? InventorySystem.singleton.currencyList : InventorySystem.singleton.materialList).FilterQuestTag(type))
        {
            GameObject r;
            if (pool.Count == 0)
            {
                r = Instantiate(buttonPrefab.gameObject, spawnHolder);
            }
            else
            {
                // Takes from the end of the pool so the removal doesn't shift the remaining
                // entries.
                r = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }

            r.SetActive(true);
            InventoryCapsule q = r.GetComponent<InventoryCapsule>();
            q.ListRef = this;
            q.SetItem(tag);
        }
    }
}
