/*
 * Runs in edit mode as well, and deletes its GameObject immediately whenever the application is
 * not playing.
 */
using UnityEngine;

[ExecuteAlways]
public class DestroyIfNotPlaying : MonoBehaviour
{
    public void Update()
    {
        if (!Application.isPlaying)
            DestroyImmediate(gameObject);
    }
}
