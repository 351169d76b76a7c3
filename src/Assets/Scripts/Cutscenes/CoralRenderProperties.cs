/*
 * Tints a coral renderer through a MaterialPropertyBlock: index picks one entry from each of four
 * HDR colour arrays, and those colours go on this object's Renderer under the shader property
 * names nameID1 to nameID4. SetProperties builds the block, adopting palettes from another
 * instance with the same index or from a given source, and pushes index to the first LOD renderer;
 * UpdateLODMPB spreads index and this palette across the whole LODGroup. Because it runs in edit
 * mode, OnEnable reapplies the colours in the editor as well.
 */
using UnityEngine;
using NaughtyAttributes;

[ExecuteInEditMode]
public class CoralRenderProperties : RenderProperties
{
    public bool testMode;

    /// <summary>
    /// Hides the base member with new but reads and writes base.index, so code holding either type
    /// sees the same value.
    /// </summary>
    public new int index
    {
        get
        {
            return base.index;
        }
        set
        {
            base.index = value;
        }
    }

    public string nameID1;
    /// <summary>
    /// All four arrays are read at index, so each needs more than index entries; the colours are
    /// HDR and have no alpha.
    /// </summary>
    [ColorUsage(false, true)]
    public Color[] color1;
    public string nameID2;
    [ColorUsage(false, true)]
    public Color[] color2;
    public string nameID3;
    [ColorUsage(false, true)]
    public Color[] color3;
    public string nameID4;
    [ColorUsage(false, true)]
    public Color[] color4;

    [SerializeField] public LODGroup lodGroup;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnEnable()
    {
        SetProperties();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ContextMenu("Refresh")]
    [Button]
    public void Refresh()
    {
        SetProperties();
        UpdateLODMPB();
    }

    /// <summary>
    /// With crp null, the colours come from any other instance that shares this index (the last
    /// match found wins), otherwise from this object's own arrays; with crp given, its arrays are
    /// adopted. Arrays are assigned by reference, so instances end up sharing the same palette
    /// arrays.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetProperties(CoralRenderProperties crp = null)
    {
        if (lodGroup != null)
        {
            var lods = lodGroup.GetLODs();

            if(lods.Length > 0)
            {
                // Only the first renderer of LOD 0 gets the index here; if it has no
                // RenderProperties, the throw is caught and only that renderer's name is logged.
                var rpList = lods[0].renderers[0].GetComponent<RenderProperties>();
                try
                {
                    rpList.index = index;
                }
                catch
                {
                    Debug.Log(lods[0].renderers[0].name);
                }
                try
                {
                    // The coroutine runs on this component, not on the renderer; a renderer
                    // without InvokeAfterSeconds is silently skipped.
                    StartCoroutine(lods[0].renderers[0].GetComponent<InvokeAfterSeconds>().InvokeAfter(0.1f));
                }
                catch
                {

                }
            }
        }


        if(crp == null)
        {
            mpb = new MaterialPropertyBlock();

            CoralRenderProperties[] crpList = FindObjectsOfType<CoralRenderProperties>();

            if (crpList.Length != 0)
            {
                for (int i = 0; i < crpList.Length; i++)
                {
                    if (crpList[i] != this)
                    {
                        if (crpList[i].index == index)
                        {
                            color1 = crpList[i].color1;
                            color2 = crpList[i].color2;
                            color3 = crpList[i].color3;
                            color4 = crpList[i].color4;
                            continue;
                        }
                    }
                }
            }

        }
        else
        {
            mpb = new MaterialPropertyBlock();

            CoralRenderProperties[] crpList = FindObjectsOfType<CoralRenderProperties>();

            if (crpList.Length != 0)
            {
                for (int i = 0; i < crpList.Length; i++)
                {

                    if (crp != null)
                    {
                        color1 = crp.color1;
                        color2 = crp.color2;
                        color3 = crp.color3;
                        color4 = crp.color4;
                    }

                    
                }
            }
        }

        // Example: index 2 writes color1[2] to color4[2]; if any array is shorter, this throws
        // before the block is applied.
        mpb.SetColor(nameID1, color1[index]);
        mpb.SetColor(nameID2, color2[index]);
        mpb.SetColor(nameID3, color3[index]);
        mpb.SetColor(nameID4, color4[index]);

        GetComponent<Renderer>().SetPropertyBlock(mpb);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button]
    public void RefreshAll()
    {
        var coralRPs = FindObjectsOfType<CoralRenderProperties>();

        foreach(var crp in coralRPs)
        {
            crp.SetProperties();
        }
    }

    /// <summary>
    /// Reuses mpb, so SetProperties must already have run (OnEnable does this). The range comes
    /// from color1 alone, and the result is not pushed to the LOD renderers.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ContextMenu("Randomize")]
    [Button]
    public void Randomize()
    {
        index = Random.Range(0, color1.Length);

        mpb.SetColor(nameID1, color1[index]);
        mpb.SetColor(nameID2, color2[index]);
        mpb.SetColor(nameID3, color3[index]);
        mpb.SetColor(nameID4, color4[index]);
        GetComponent<Renderer>().SetPropertyBlock(mpb);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button]
    public void RandomizeAll()
    {
        var randomizers = FindObjectsOfType<CoralRenderProperties>();

        foreach (var r in randomizers)
        {
            r.Randomize();
        }
    }

    /// <summary>
    /// Skipped when index is outside color1. Every renderer in every LOD must carry a
    /// RenderProperties; the coral ones also get SetProperties(this), which copies this palette
    /// into them before they apply it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateLODMPB()
    {    
        if (lodGroup != null && index < color1.Length)
        {
            var lods = lodGroup.GetLODs();

            for (int i = 0; i < lods.Length; i++)
            {
                for (int j = 0; j < lods[i].renderers.Length; j++)
                {
                    var rpList = lods[i].renderers[j].GetComponent<RenderProperties>();

                    rpList.index = index;

                    lods[i].renderers[j].GetComponent<RenderProperties>().index = index;
                    var crp = lods[i].renderers[j].GetComponent<CoralRenderProperties>();
                    if (crp != null)
                    {
                        crp.SetProperties(this);
                    }
                }
            }
        }
    }
}
