/*
 * Tags objects with a surface material name and keeps a static lookup from each enabled object to
 * its component. Both lookups return null for objects that are unregistered, disabled or lack the
 * component.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class EnvironmentMaterial : MonoBehaviour
{
    [Tag] public string materialTag;

    public static Dictionary<GameObject, EnvironmentMaterial> materials = new();

    public void OnEnable()
    {
        materials[gameObject] = this;
    }

    public void OnDisable()
    {
        materials.Remove(gameObject);
    }

    public static string GetMaterialTag(GameObject g)
    {
        return materials.TryGetValue(g, out EnvironmentMaterial value) ? value.materialTag : null;
    }

    public static EnvironmentMaterial GetMaterial(GameObject g)
    {
        return materials.TryGetValue(g, out EnvironmentMaterial value) ? value : null;
    }
}
