/*
 * A component holding a single public value, OutlineWidth, set per object.
 */
using UnityEngine;

public class Outline : MonoBehaviour
{
    public float OutlineWidth;
}
