using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// Grows the selected capsule button of the menus a little and eases the others back to their size.
public class KeepUpdatingCapsuleButtonScale : MonoBehaviour {
    public static KeepUpdatingCapsuleButtonScale main;
    public float selectedScale = 1.1f, speed = 10f;
    List<ButtonFlag> items = new List<ButtonFlag>();

    void Awake() {
        main = this;
    }

    public void AddItem(ButtonFlag item) {
        items.Add(item);
    }

    void Update() {
        items.RemoveAll(i => i == null);
        GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
        foreach (ButtonFlag i in items) {
            float target = i.gameObject == selected ? selectedScale : 1f;
            i.transform.localScale = Vector3.Lerp(i.transform.localScale, Vector3.one * target, Time.unscaledDeltaTime * speed);
        }
    }
}
