/*
 * Holds a CSV TextAsset, exposed both as a serialized field and as a property.
 */
using UnityEngine;

public class LocTableComparer : MonoBehaviour
{
    public TextAsset _csv;

    public TextAsset csv { get => _csv; set => _csv = value; }
}
