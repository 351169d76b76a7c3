/*
 * Pools are kept per prefab in a static table; Spawn looks for a copy that is neither in use nor
 * active and otherwise instantiates one, while OnDisable returns a copy by clearing inUse.
 */
using System.Collections.Generic;
using UnityEngine;

//An instance kept for reuse: spawning a prefab takes a free (inactive) instance of it before making a new one
public class PooledObject : MonoBehaviour
{
    static readonly Dictionary<GameObject, List<PooledObject>> pools = new Dictionary<GameObject, List<PooledObject>>();
    static Transform poolParent;

    public bool inUse;
    public GameObject obj;
    public GameObject prefab;
    public Vector3 spawnPosition;

    public void InitialSetup(bool inUse, Vector3 pos, GameObject prefab)
    {
        obj = gameObject;
        this.inUse = inUse;
        spawnPosition = pos;
        this.prefab = prefab;
    }

    //Deactivated: back in the pool
    void OnDisable()
    {
        // Disabling a copy is how it goes back to its pool.
        inUse = false;
    }

    public static new GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Spawn(prefab, position, rotation, null);
    }

    //Spawns under the shared pool object
    public static GameObject InstantiateWithParent(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (poolParent == null)
        {
            poolParent = new GameObject("PooledObjects").transform;
            // Kept across scene loads, so the pooled children under it survive those loads too.
            DontDestroyOnLoad(poolParent.gameObject);
        }
        return Spawn(prefab, position, rotation, poolParent);
    }

    static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        if (!pools.TryGetValue(prefab, out List<PooledObject> pool))
            pools[prefab] = pool = new List<PooledObject>();
        // Copies destroyed elsewhere compare equal to null in Unity and are dropped before the
        // search.
        pool.RemoveAll(p => p == null);

        // Both checks matter: inUse is cleared on any disable, and activeSelf skips a copy that
        // was disabled only through its parent.
        PooledObject po = pool.Find(p => !p.inUse && !p.gameObject.activeSelf);
        if (po == null)
        {
            po = Object.Instantiate(prefab, position, rotation, parent).AddOrGetComponent<PooledObject>();
            pool.Add(po);
        }
        else
        {
            // A reused copy still has its old parent and place, so both are reset.
            po.transform.SetParent(parent);
            po.transform.SetPositionAndRotation(position, rotation);
        }
        po.InitialSetup(true, position, prefab);
        po.gameObject.SetActive(true);
        return po.gameObject;
    }
}
