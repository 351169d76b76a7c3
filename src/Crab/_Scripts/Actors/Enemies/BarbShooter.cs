using UnityEngine;
using UnityEngine.AI;

public class BarbShooter : Enemy
{
    // A spot in open water at the offset from the player, short of any wall between them, on the navmesh
    public static Vector3 ValidLiquidFromToPlayer(Player player, Vector3 offset)
    {
        Vector3 from = player.GetCenter();
        if (Physics.Raycast(from, offset, out RaycastHit hit, offset.magnitude, GameManager.instance.lmask_EnemyVisionBlock, QueryTriggerInteraction.Ignore))
            offset = offset.normalized * Mathf.Max(hit.distance - 1f, 0f);
        Vector3 to = player.transform.position + offset;
        return NavMesh.SamplePosition(to, out NavMeshHit navHit, offset.magnitude + 1f, NavMesh.AllAreas) ? navHit.position : to;
    }
}
