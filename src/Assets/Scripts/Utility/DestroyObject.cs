/*
 * Destroys the assigned objectToDestroy when DestroyTheObject is called.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    public GameObject objectToDestroy;

    public void DestroyTheObject()
    {
        Destroy(objectToDestroy);
    }
}
