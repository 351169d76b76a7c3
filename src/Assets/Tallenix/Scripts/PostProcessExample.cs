/*
 * Runs in edit mode and exposes one material field, with no behavior.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostProcessExample : MonoBehaviour {
    public Material PostProcessMat;
}
