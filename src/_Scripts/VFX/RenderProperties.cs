/*
 * Writes one float, named by nameID, into a MaterialPropertyBlock and applies the block to a
 * single material slot of the renderer. Both the renderer and the block are created on first use.
 * OnEnable finds the parent EntityView and applies the value once, and subclasses can override
 * both steps.
 */
using UnityEngine;
[ExecuteInEditMode]

public class RenderProperties : MonoBehaviour
{
    public Renderer _mr;
    public Renderer mr

    {
        get
        {
            if (_mr == null)
            {
                _mr = GetComponent<Renderer>();
            }
            return _mr;
        }
    }

    public EntityView view;

    public MaterialPropertyBlock _mpb;
    public MaterialPropertyBlock mpb
    {
        get
        {
            if (_mpb == null)
            {
                _mpb = new MaterialPropertyBlock();
            }

            return _mpb;
        }
        set { _mpb = value; }
    }

    public string nameID;
    public float value;
    public int matIndex;
    public int index;


    public virtual void OnEnable()
    {
        view = GetComponentInParent<EntityView>();
        SetProperty();
    }

    public virtual void SetProperty()
    {
        mpb.SetFloat(nameID, value);

        // Only the material at matIndex receives the block. The renderer's other material slots
        // are left unchanged.
        mr.SetPropertyBlock(mpb, matIndex);
    }
}
