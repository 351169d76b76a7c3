/*
 * At Start, turns off physics collisions between collider c and each collider in
 * collidersToIgnore.
 */
using UnityEngine;

public class IgnoreCollisionsOnStart : MonoBehaviour
{
    public Collider c;
    public Collider[] collidersToIgnore;

    public void Start()
    {
        foreach(Collider col in collidersToIgnore)
            Physics.IgnoreCollision( c, col, true );
    }
}
