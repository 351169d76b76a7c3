/*
 * Holds a non-serialized parent EntityView and receives Unity's renderer visibility callbacks,
 * whose bodies are empty.
 */
using UnityEngine;

public class EntityViewVisibilityHandler : MonoBehaviour
{
    [System.NonSerialized]
    public EntityView parentView;
    public void OnBecameInvisible()
    {
    }
    public void OnBecameVisible()
    {
    }
}
