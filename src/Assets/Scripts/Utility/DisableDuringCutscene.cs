using UnityEngine;

public class DisableDuringCutscene : MonoBehaviour
{
    public void Awake(){
        CutsceneDirector.instance.onCutsceneStart += OnCutsceneStarted;
        CutsceneDirector.instance.onCutsceneEnd += OnCutsceneEnded;
    }

    public void OnDestroy(){
        CutsceneDirector.instance.onCutsceneStart -= OnCutsceneStarted;
        CutsceneDirector.instance.onCutsceneEnd -= OnCutsceneEnded;
    }

    public void OnCutsceneStarted(CutsceneContent content){
        this.gameObject.SetActive(false);
    }

    public void OnCutsceneEnded(CutsceneContent content){
        this.gameObject.SetActive(true);
    }
}
