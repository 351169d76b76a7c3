/*
 * One shared handler shows the overworld, dungeon or boss map and writes a matching true flag into
 * the active CrabFile. The flag is written even when that map object is unassigned.
 */
using UnityEngine;

// The minimap's maps the player has opened: each shows once opened, and the save remembers it.
public class MiniMapRuntimeHandler : MonoBehaviour
{
    static MiniMapRuntimeHandler _instance;

    public static MiniMapRuntimeHandler instance
    {
        get
        {
            // A handler made here has no maps set, so its Activate calls only write flags.
            return _instance != null ? _instance : _instance = new GameObject("MiniMap").AddComponent<MiniMapRuntimeHandler>();
        }
    }

    public GameObject overworldMap, dungeonMap, bossMap;

    public void Awake()
    {
        _instance = this;
    }

    public void ActivateOverworldMap()
    {
        Activate(overworldMap, "overworldMapActive");
    }

    public void ActivateDungeonMap()
    {
        Activate(dungeonMap, "dungeonMapActive");
    }

    public void ActivateBossMap()
    {
        Activate(bossMap, "bossMapActive");
    }

    void Activate(GameObject map, string key)
    {
        CrabFile.current.SetBool(key, true);
        if (map != null) map.SetActive(true);
    }
}
