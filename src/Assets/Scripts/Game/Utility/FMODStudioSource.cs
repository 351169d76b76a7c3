/*
 * Play either fires a one-shot attached to the object or lazily creates one instance attached to
 * the transform and starts it. Start calls Play when PlayOnAwake is set, and OnDestroy stops and
 * releases any held instance.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

// Plays an FMOD event from its object, as a one-shot or as a held instance
public class FMODStudioSource : MonoBehaviour
{
    public enum State { Idle, Playing }

    public string Event;
    public bool OneShot, PlayOnAwake;
    public EventInstance EventInstance { get; private set; }

    public State CurrentState
    {
        get
        {
            EventInstance.getPlaybackState(out PLAYBACK_STATE s);
            // Anything but STOPPED, including starting, stopping or sustaining, counts as Playing.
            return s == PLAYBACK_STATE.STOPPED ? State.Idle : State.Playing;
        }
    }

    public void Start()
    {
        if (PlayOnAwake) Play();
    }

    public void Play()
    {
        if (string.IsNullOrEmpty(Event)) return;
        if (OneShot)
        {
            RuntimeManager.PlayOneShotAttached(Event, gameObject);
            return;
        }
        // The one instance is reused, so later Play calls restart it rather than stacking new
        // instances.
        if (!EventInstance.isValid())
        {
            EventInstance = RuntimeManager.CreateInstance(Event);
            RuntimeManager.AttachInstanceToGameObject(EventInstance, transform);
        }
        EventInstance.start();
    }

    private void OnDestroy()
    {
        if (EventInstance.isValid())
        {
            EventInstance.stop(STOP_MODE.IMMEDIATE);
            EventInstance.release();
        }
    }
}
