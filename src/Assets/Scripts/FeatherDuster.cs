/*
 * Keeps each enabled duster listed with the FeatherDusterManager and marks the list dirty on every
 * change. It also collects the enemies within its reach.
 */
using System.Collections.Generic;
using UnityEngine;

// A feather duster worm: registers with the FeatherDusterManager, which has it look for the enemies in its reach until it found some
public class FeatherDuster : MonoBehaviour
{
    public static bool managerReady;
    public float reach = 5f;
    public List<Enemy> queuedEnemies = new List<Enemy>();

    public void OnEnable()
    {
        FeatherDusterManager manager = FeatherDusterManager.instance;
        managerReady = manager != null;
        if (!managerReady) return;
        (FeatherDusterManager.listLocked ? manager.pendingFeatherDusters : manager.featherDusters).Add(this);
        FeatherDusterManager.FeatherDusterListDirty = true;
    }

    public void OnDisable()
    {
        // Removing from both lists also covers a duster that is still pending.
        if (!FeatherDusterManager.instance) return;
        FeatherDusterManager.instance.featherDusters.Remove(this);
        FeatherDusterManager.instance.pendingFeatherDusters.Remove(this);
        FeatherDusterManager.FeatherDusterListDirty = true;
    }

    public void QueueEnemiesUntilFound()
    {
        // Searches only while nothing is queued, so once an enemy is found, later calls do
        // nothing.
        if (queuedEnemies.Count > 0) return;
        foreach (Collider c in Physics.OverlapSphere(transform.position, reach))
        {
            Enemy e = c.GetComponentInParent<Enemy>();
            // An enemy with several colliders in reach is added only once.
            if (e && !queuedEnemies.Contains(e)) queuedEnemies.Add(e);
        }
    }
}
