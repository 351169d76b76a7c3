using UnityEngine;
using UnityEngine.Events;

// Something that reacts when struck without breaking (a wobble, a sound): its onHit event runs.
public class Hittable : MonoBehaviour
{
    public UnityEvent onHit;

    public void OnHit()
    {
        onHit?.Invoke();
    }
}
