/*
 * If none has woken yet, instance is created on first use as a new object; currentDavidInstance
 * holds an FMOD event instance.
 */
using FMOD.Studio;
using UnityEngine;

// Shows the narrator's line that is playing now
public class PlayerDialogueDisplay : MonoBehaviour
{
    static PlayerDialogueDisplay _instance;

    public static PlayerDialogueDisplay instance
    {
        get
        {
            return _instance != null ? _instance : _instance = new GameObject("PlayerDialogueDisplay").AddComponent<PlayerDialogueDisplay>();
        }
    }

    public EventInstance currentDavidInstance;

    public void Awake()
    {
        _instance = this;
    }
}
