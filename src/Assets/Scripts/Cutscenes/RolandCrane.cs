/*
 * Animation helpers: Descend and Ascend play the named states on anim, and GrabCerealBox reparents
 * cerealBox under hookTarget so that it follows the hook.
 */
using UnityEngine;
using FMODUnity;

public class RolandCrane : MonoBehaviour
{
    public Transform cerealBox;
    public Transform hookTarget;

    public Animator anim;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GrabCerealBox()
    {
        // Assigning parent keeps the box's world position as it is at the moment of the grab.
        cerealBox.parent = hookTarget;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Descend()
    {
        anim.Play("Descend");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Ascend()
    {
        anim.Play("Ascend");
    }
}
