using UnityEngine;

public static class EntityExtensions
{
    // Left/right facing of a (local) offset: -1 to the left, 1 to the right.
    public static class Direction
    {
        public static float Get(Vector3 offset)
        {
            return offset.x < 0f ? -1f : 1f;
        }
    }
}
