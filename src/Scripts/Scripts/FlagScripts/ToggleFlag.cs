/*
 * Gives a toggle a click sound and keeps the event system's selection on it. Start hooks Toggled
 * to value changes and OnDestroy removes it. Update reselects the toggle every frame while control
 * is set and the toggle is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class ToggleFlag : MonoBehaviour
{
    public Toggle toggle;

    public void Awake()
    {
        // Checked once at Awake: when Rewired reports at least one joystick, the toggle image is
        // scaled to 1.5 times its size.
        if (toggle && Rewired.ReInput.controllers.joystickCount > 0) toggle.image.rectTransform.localScale = Vector3.one * 1.5f;
    }

    public void OnDestroy()
    {
        toggle.onValueChanged.RemoveListener(this.Toggled);
    }

    public void Toggled(bool value)
    {
        if (control)
        {
            FMODUnity.RuntimeManager.PlayOneShot(clickSound, this.gameObject.transform.position);
            Image image = toggle.targetGraphic as Image;
            // After this, clicks on parts of the image with alpha below 0.1 no longer count as
            // hits.
            if (image) image.alphaHitTestMinimumThreshold = .1f;
            if (EventSystem.current.currentSelectedGameObject != this.gameObject)
            {
                EventSystem.current.SetSelectedGameObject(this.gameObject);
            }
        }
    }
    public void Start() { this.toggle.onValueChanged.AddListener(this.Toggled); }
    public void Update() { if (this.control && EventSystem.current.currentSelectedGameObject != this.gameObject && this.toggle.interactable) EventSystem.current.SetSelectedGameObject(gameObject, new BaseEventData(EventSystem.current)); }
}
