/*
 * Runs in edit mode as part of a partial class. Randomize picks a random slot in materials and
 * passes it to UpdateSelectedMaterial, and RandomizeAll repeats that for every instance in the
 * scene.
 */
using UnityEngine;
using NaughtyAttributes;

[ExecuteInEditMode]
public partial class CoralMaterialRandomizer : MonoBehaviour
{
    [SerializeField] public Material[] materials;
    [SerializeField] public Material[] imposterMaterials;
    [SerializeField] public LODGroup lodGroup;

    [SerializeField] public bool useAmplifyImposter;


    public int index;

    [SerializeField] public bool locked = false;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ContextMenu("Randomize")]
    [Button]
    public void Randomize()
    {
        // Integer Random.Range excludes the upper bound, so with 4 materials the slot is 0 to 3.
        UpdateSelectedMaterial(Random.Range(0, materials.Length));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button]
    public void RandomizeAll()
    {
        var randomizers = FindObjectsOfType<CoralMaterialRandomizer>();

        foreach(var r in randomizers)
        {
            r.Randomize();
        }
    }
}
