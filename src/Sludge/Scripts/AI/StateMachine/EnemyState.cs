using UnityEngine;

public class EnemyState : AIState
{
    public void LookAtAggroTarget()
    {
        // LookAt turns the whole transform, pitch included, when the target sits higher or lower.
        character.transform.LookAt(enemy.aggroTarget.transform);
    }

    // A state's distances grow with the enemy's size
    public float GetStateSizeScaleFactor()
    {
        // Without an enemyScaler the factor is 1.
        return enemy.enemyScaler ? enemy.enemyScaler.sizeScale : 1f;
    }

    public virtual void OnDrawGizmosSelected()
    {
        if (enemy)
            Gizmos.DrawWireSphere(enemy.transform.position, enemy.aggroRadius);
    }

    // The outline of a cone of the given angle either side of forward, out to radius
    public static void DrawWireArc(Vector3 center, Vector3 forward, float angle, float radius)
    {
        Vector3 previous = center;
        // The step is an eighth of the angle and never below one degree. An angle of 40 gives
        // 5-degree steps and 17 points.
        for (float a = -angle; a <= angle; a += Mathf.Max(angle / 8f, 1f))
        {
            Vector3 point = center + Quaternion.Euler(0f, a, 0f) * forward.normalized * radius;
            Gizmos.DrawLine(previous, point);
            previous = point;
        }
        // The first segment runs from the center and this one closes back to it, so the cone has
        // two straight sides.
        Gizmos.DrawLine(previous, center);
    }
}
