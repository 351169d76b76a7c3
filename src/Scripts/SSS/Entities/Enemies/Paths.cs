using UnityEngine;
using UnityEngine.AI;

public enum MoveResult { Complete, Blocked }

// Moving and turning agents by hand along the navmesh
public static class Paths
{
    // Moves the agent to position (at speed per second, if given), stopping at the navmesh's edge
    public static MoveResult MovePosition(NavMeshAgent agent, Vector3 position, float speed = Mathf.Infinity)
    {
        Vector3 move = Vector3.ClampMagnitude(position - agent.nextPosition, speed * Time.deltaTime);
        if (agent.Raycast(agent.nextPosition + move, out NavMeshHit hit))
        {
            agent.Move(hit.position - agent.nextPosition);
            return MoveResult.Blocked;
        }
        agent.Move(move);
        return MoveResult.Complete;
    }

    public static bool RotateTowards(Transform transform, Vector3 direction, float speed, Vector3 up)
    {
        return RotateTowards(transform, direction, speed, up, 0f, out _);
    }

    // Turns transform toward direction (flattened on up) at speed; true once within maxAngle of it
    public static bool RotateTowards(Transform transform, Vector3 direction, float speed, Vector3 up, float maxAngle, out Vector3 forward)
    {
        Vector3 flat = Vector3.ProjectOnPlane(direction, up);
        if (flat != Vector3.zero)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(flat, up), speed * Time.deltaTime);
        forward = transform.forward;
        return flat == Vector3.zero || Vector3.Angle(forward, flat) <= maxAngle;
    }
}
