using FMOD.Studio;
using UnityEngine;

// shows the narrator's line that is playing now
public class PlayerDialogueDisplay : MonoBehaviour
{
    static PlayerDialogueDisplay _instance;
    public static PlayerDialogueDisplay instance => _instance != null ? _instance : _instance = new GameObject("PlayerDialogueDisplay").AddComponent<PlayerDialogueDisplay>();
    public EventInstance currentDavidInstance;

    public void Awake() => _instance = this;
}
