using UnityEngine;

// A shell stuck to an enemy, with the normal of the surface it stuck on
public class StickyShell : MonoBehaviour
{
    public Vector3 normal;
}
