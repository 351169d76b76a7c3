/*
 * Keeps a list of instances for each prefab. InstantiateFromPool reuses the first inactive one or
 * makes and adds a new one, then places and activates it.
 */
using System.Collections.Generic;
using UnityEngine;

// Reuses the inactive copies of a prefab instead of making new ones
public class PoolManager : MonoBehaviour
{
    static PoolManager _instance;

    public static PoolManager instance
    {
        get
        {
            // Made on first access if no PoolManager has run Awake.
            return _instance != null ? _instance : _instance = new GameObject("PoolManager").AddComponent<PoolManager>();
        }
    }

    readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    public void Awake()
    {
        _instance = this;
    }

    public GameObject InstantiateFromPool(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!pools.TryGetValue(prefab, out List<GameObject> pool)) pools[prefab] = pool = new List<GameObject>();
        // Drops destroyed copies so Find doesn't touch them.
        pool.RemoveAll(go => go == null);
        GameObject obj = pool.Find(go => !go.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(prefab);
            pool.Add(obj);
        }
        obj.transform.SetPositionAndRotation(position, rotation);
        // An active copy counts as taken until something deactivates it.
        obj.SetActive(true);
        return obj;
    }
}
