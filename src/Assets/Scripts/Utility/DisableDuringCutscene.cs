/*
 * Hides its GameObject while a cutscene runs and shows it again when the cutscene ends, using
 * EventManager events.
 */
using UnityEngine;

public class DisableDuringCutscene : MonoBehaviour
{
    /// <summary>
    /// Subscribing in Awake rather than OnEnable keeps the handlers attached while the object is
    /// inactive, so the end event can still reactivate it.
    /// </summary>
    public void Awake(){
        EventManager.instance.OnCutsceneStarted += OnCutsceneStarted;
        EventManager.instance.OnCutsceneEnded += OnCutsceneEnded;
    }

    public void OnDestroy(){
        EventManager.instance.OnCutsceneStarted -= OnCutsceneStarted;
        EventManager.instance.OnCutsceneEnded -= OnCutsceneEnded;
    }

    public void OnCutsceneStarted(CutsceneContent content){
        this.gameObject.SetActive(false);
    }

    public void OnCutsceneEnded(CutsceneContent content){
        this.gameObject.SetActive(true);
    }
}
