/*
 * Holds a single mass value, which is one unless set in the inspector.
 */
using UnityEngine;

public class Stackable : MonoBehaviour
{
    public float mass = 1;
}
