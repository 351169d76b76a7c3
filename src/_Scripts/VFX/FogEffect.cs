/*
 * Applies mat to this camera's whole image each frame, including in edit mode, and asks the camera
 * for a depth texture first. Awake stores the latest instance in the static field.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FogEffect : MonoBehaviour
{
    public static FogEffect instance;
    public Material mat;

    public void Awake()
    {
        instance = this;
    }

    public void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        Graphics.Blit(src, dest, mat);
    }


}
