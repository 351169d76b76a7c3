using UnityEngine;

public partial class CoralMaterialRandomizer
{
    // Gives the coral's renderers the chosen material (the imposter's own material on the last LOD)
    public void UpdateSelectedMaterial(int i)
    {
        if (locked)
            return;
        index = i;
        LOD[] lods = lodGroup != null ? lodGroup.GetLODs() : new LOD[0];
        if (lods.Length == 0)
        {
            GetComponent<Renderer>().sharedMaterial = materials[index];
            return;
        }
        for (int l = 0; l < lods.Length; l++)
        {
            bool imposter = useAmplifyImposter && l == lods.Length - 1;
            foreach (Renderer r in lods[l].renderers)
                r.sharedMaterial = imposter ? imposterMaterials[index] : materials[index];
        }
    }
}
