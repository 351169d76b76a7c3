/*
 * Picks a random point within radius of center on the horizontal plane, keeping center's height.
 */
using UnityEngine;

public static class GameplayUtility
{
    public static Vector3 RandomPointAroundCircleRadius(Vector3 center, float radius)
    {
        Vector2 point = Random.insideUnitCircle * radius;
        return center + new Vector3(point.x, 0f, point.y);
    }
}
