/*
 * Invokes onSelected whenever the UI event system selects this object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIEventFlag : MonoBehaviour, ISelectHandler {
    public UnityEvent onSelected;

    public void OnSelect(BaseEventData eventData) {
        onSelected?.Invoke();
    }
}
