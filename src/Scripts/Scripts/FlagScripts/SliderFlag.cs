/*
 * Plays a sound whenever its slider's value changes and another when it is selected, each only
 * when control is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class SliderFlag : MonoBehaviour, ISelectHandler
{
    public string selectSound;

    public string changeSound;
    public Slider slider;
    public int frameEnabled;

    public void OnEnable()
    {
        this.frameEnabled = Time.frameCount;
        // Removing the listener before adding it keeps repeated enables from registering it twice.
        slider.onValueChanged.RemoveListener(this.OnValueChanged);
        slider.onValueChanged.AddListener(this.OnValueChanged);
    }

    public void OnValueChanged(float f)
    {
        if (control) FMODUnity.RuntimeManager.PlayOneShot(changeSound, transform.position);
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (!control) return;
        // Selection in the enabling frame or the next one stays silent: enabled on frame 100,
        // select sounds start from frame 102.
        if (this.frameEnabled + 1 < Time.frameCount) FMODUnity.RuntimeManager.PlayOneShot(selectSound, transform.position);
    }
}
