/*
 * In play mode, activates its object and then removes itself after one frame.
 */
using UnityEngine;

public class ForceActiveInDemo : MonoBehaviour
{
    public void Awake()
    {
        if (Application.IsPlaying(gameObject))
            gameObject.SetActive(true);
        else
            Destroy(this);
    }

    public void Update()
    {
        Destroy(this);
    }
}
