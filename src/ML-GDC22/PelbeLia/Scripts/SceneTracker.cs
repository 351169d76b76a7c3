/*
 * sceneActive holds only while the last tracker to wake exists and is active and enabled.
 */
using UnityEngine;

public class SceneTracker : MonoBehaviour
{
    public static SceneTracker sceneSingleton;
    public static bool sceneActive { get { return sceneSingleton && sceneSingleton.isActiveAndEnabled; } }

    public void Awake()
    {
        sceneSingleton = this;
    }
}
