/*
 * Static lists and helpers the player's view queries: GetClosestTarget scans activeEnemies, and
 * FindBatteryTargetList scans every enabled OutlineObject for ones inside a view cone.
 */
using System.Collections.Generic;
using UnityEngine;

// What the player's view looks for around it: active enemies, things to drink from, the weapons and shells it shows
public class Jukebox : MonoBehaviour
{
    public static Jukebox instance;
    public static int mode;
    public static readonly List<EnemyView> activeEnemies = new List<EnemyView>();
    public List<GameObject> weaponsActive = new List<GameObject>();
    public List<GameObject> shellsActive = new List<GameObject>();

    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Compares squared distances, which keep the same order as true distances without a square
    /// root; returns null when activeEnemies is empty.
    /// </summary>
    public static Transform GetClosestTarget(Transform from)
    {
        Transform closest = null;
        float best = float.MaxValue;
        foreach (EnemyView e in activeEnemies)
        {
            float d = (e.transform.position - from.position).sqrMagnitude;
            if (d < best)
            {
                best = d;
                closest = e.transform;
            }
        }
        return closest;
    }

    public static List<OutlineObject> FindBatteryTargetList(Player player, Vector3 direction, Vector3 position, float range, float angle)
    {
        var list = new List<OutlineObject>();
        foreach (OutlineObject o in OutlineObject.all)
        {
            Vector3 to = o.transform.position - position;
            // angle is the cone's full width, so half of it is tested: with angle 90, an object
            // 40° off direction passes and one 50° off does not.
            if (o.enemyAttributes != null && to.magnitude <= range && Vector3.Angle(direction, to) <= angle * 0.5f) list.Add(o);
        }
        return list;
    }
}

public static class All
{
    public static void PlaySFX(FMODUnity.EventReference sfx, Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(sfx, position);
    }
}
