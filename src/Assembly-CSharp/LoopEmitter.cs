using UnityEngine;


public class LoopEmitter : MonoBehaviour
{
    public string loopEvent;

    public void OnEnable()
    {
        // Uses maintainFrames -1, so the loop follows this transform and UpdateLoops stops it if
        // the transform is destroyed.
        AudioManager.StartLoop(loopEvent, gameObject.transform);
        
        
    }

    public void OnDisable()
    {
        AudioManager.StopLoop(loopEvent, gameObject.transform);
        
    }
}
