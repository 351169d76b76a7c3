using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes; // NaughtyAttributes is a free asset used for debugging variables within the Unity inspector. 

public class AfterImage : MonoBehaviour
{
    /// <summary>
    /// Inspector edits re-run UpdateActiveFrame, so scrubbing previews the frame straight away.
    /// </summary>
    [Range(0, 1)]
    [OnValueChanged("UpdateActiveFrame")] 
    public float scrubber = 0;
    public float timer;
    public float t;
    
    /// <summary>
    /// If true, deletes the after image once the last frame is reached.
    /// </summary>
    public bool looping;
    public List<GameObject> frames;
    
    public void Start()
    {
        SetActiveFrame(scrubber);
    }
    
    public void FixedUpdate()
    {
        timer += Time.fixedDeltaTime;
        UpdateActiveFrame();

        // UpdateActiveFrame raised this flag on the same step, so the object is destroyed on the
        // fixed step that reaches the last frame.
        if (looping)
        {
            looping = false;
            Destroy(gameObject);
        }
    }
    
    public bool IsThisInteger(float myFloat)
    {
        return myFloat == Mathf.Round(myFloat);
    }
    
    public void UpdateActiveFrame()
    {
        // Scrubber maps onto 0..Count and is then clamped to the last index; with 5 frames, 0.5
        // gives 2.5 and anything from 0.8 up gives 4, which ends the image.
        t = scrubber * frames.Count;   
        t = Mathf.Clamp(t, 0, frames.Count - 1);

        // When the float lands on the last whole frame, the GameObject is deleted
        if (t == frames.Count - 1 && IsThisInteger(t))
        {
            looping = true;
        }
        
        // With a single frame t is always 0, equal to the last index, so this branch is taken and
        // t / 0 is never reached.
        if (looping)
        {
            SetActiveFrame(0);
        }
        else
        {
            SetActiveFrame(t / (frames.Count - 1));
        }
    }
    
    /// <summary>
    /// Each GameObject within the public variable "frames" represents one frame. This activates one of the GameObjects and deactivates the rest. 
    /// </summary>
    public void SetActiveFrame(float percent)
    {
        // Truncation shows the lower frame; t of 2.5 with 5 frames gives percent 0.625 and index
        // 2.
        int index = (int)(percent * (frames.Count - 1));
        
        for (int i = 0; i < frames.Count; ++i)
        {
            if (i == index)
            {
                if(!frames[index].activeSelf) frames[index].SetActive(true);
            }
            else {
                if(frames[i].activeSelf) frames[i].SetActive(false);
            }
        }
    }

    public void SetFrames(GameObject[] newFrames)
    {
        if (frames != null)
        {
            for (int i = frames.Count - 1; i >= 0; --i)
            {
                Destroy(frames[i]);
            }
        }
        
        frames = new List<GameObject>();

        for (int i = 0; i < newFrames.Length; ++i)
        {
            frames.Add(newFrames[i]);
        }

        // Re-applies the scrubber so exactly one of the new frames is active.
        Start();
    }
    
}
