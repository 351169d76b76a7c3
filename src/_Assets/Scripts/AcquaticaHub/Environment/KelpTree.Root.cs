using UnityEngine;

public partial class KelpTree
{
    // Gives the kelp's shader the grounded root position its sway starts from
    public void Awake()
    {
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.GetPropertyBlock(mpb);
            mpb.SetVector("_RootPosition", transform.position);
            r.SetPropertyBlock(mpb);
        }
    }
}
