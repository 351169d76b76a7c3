using System.Collections.Generic;
using UnityEngine;

// Keeps spawned objects put away: an archived object is hidden and held until it is spawned again.
public class XRObjectSpawner : MonoBehaviour
{
    static XRObjectSpawner _instance;

    public static XRObjectSpawner Instance
    {
        get
        {
            return _instance != null ? _instance : _instance = new GameObject("XRObjectSpawner").AddComponent<XRObjectSpawner>();
        }
    }

    public readonly List<GameObject> archived = new List<GameObject>();

    public void Awake()
    {
        _instance = this;
    }

    public void ArchiveObject(GameObject go)
    {
        go.SetActive(false);
        if (!archived.Contains(go)) archived.Add(go);
    }
}
