/*
 * Destroys its own GameObject timeToDestroy seconds after Awake by invoking its Destroy method by
 * name.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float timeToDestroy;

    public void Awake()
    {
        Invoke("Destroy", timeToDestroy);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
