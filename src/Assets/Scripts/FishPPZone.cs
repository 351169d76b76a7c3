/*
 * Tracks the fish post-processing zones that exist in a static list. Whenever one wakes or is
 * destroyed, it recomputes whether any remain and passes that flag to the camera effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishPPZone : MonoBehaviour
{

    public static List<FishPPZone> instances = new List<FishPPZone>();

    public void Awake()
    {
        if (instances == null) instances = new List<FishPPZone>();
        instances.Add(this);
        FishPPZone.SetPPZone();
    }

    public void OnDestroy()
    {
        instances.Remove(this);
        FishPPZone.SetPPZone();
    }

    public static void SetPPZone()
    {
        // Destroyed zones are removed first, so the flag is true only while a zone still exists.
        instances.RemoveAll(item => item == null);
        bool holding = false;
        for (int count = 0; count < instances.Count; count++)
        {
            if (instances[count] != null)
            {
                holding = true;
            }
        }
        CameraEffectList.inFishZone = holding;
        CameraEffectList.UpdatePostProcessing();
    }
}
