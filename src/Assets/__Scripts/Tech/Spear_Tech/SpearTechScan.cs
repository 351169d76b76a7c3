using System.Collections.Generic;
using UnityEngine;

public enum EntityGroup { Targetable }

public partial class SpearTech
{
    // The entities that put themselves up as spear targets while enabled (items)
    public static readonly List<Entity> allTargetable = new List<Entity>();

    //Every spear-targetable entity within throwing range of the player
    public List<Entity> AreaScanForTargetable()
    {
        potentialSpearTargetables = new List<Entity>();
        Vector3 playerCenter = player.Center;
        foreach (Entity e in Entity.ALL_ENTITIES)
        {
            if (e != null && e != player && e.IsOfEntityGroup(EntityGroup.Targetable) && Vector3.Distance(playerCenter, GetSpearPoint(e)) <= player.maxSpearDistance)
                potentialSpearTargetables.Add(e);
        }
        return potentialSpearTargetables;
    }

    public Vector3 GetSpearPoint(Entity targetable)
    {
        return targetable.GetSpearPoint();
    }
}
