/*
 * Publishes the camera's post-process volume through a static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class CameraMaster : MonoBehaviour
{
    public static CameraMaster instance;
    public PostProcessVolume postProcessingVolume;

    public void Awake()
    {
        instance = this;
    }
}
