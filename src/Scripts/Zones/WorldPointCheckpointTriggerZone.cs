/*
 * Makes this zone's world point the current one on entering or leaving, first storing the previous
 * point as the scene checkpoint and snapshotting inventory.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldPointCheckpointTriggerZone : TriggerZone
{
    public int worldPoint;
    public bool ignoreIfSpawningAtMSS;

    public override void EnterZone()
    {
        AreaManager.instance.worldPointCheckpointInScene = AreaManager.instance.worldPoint;
        // A new list copies the inventory, so later changes don't alter the snapshot.
        AreaManager.instance.scotchInventory = new List<int>(AreaManager.instance.inventory);
        AreaManager.instance.worldPoint = worldPoint;
    }

    public override void ExitZone()
    {
        // Leaving is skipped when the player spawned at the master save and this zone opts out.
        if (ignoreIfSpawningAtMSS && AreaManager.instance.spawnedAtMasterSave)
        {
            return;
        }

        AreaManager.instance.worldPointCheckpointInScene = AreaManager.instance.worldPoint;
        AreaManager.instance.scotchInventory = new List<int>(AreaManager.instance.inventory);
        AreaManager.instance.worldPoint = worldPoint;
    }
}
