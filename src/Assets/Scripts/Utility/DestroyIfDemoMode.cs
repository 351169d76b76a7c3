/*
 * Each time it is enabled, reads the demo-mode option and removes one of two object lists:
 * destroyIfDemoMode in demo mode, destroyIfNotDemoMode otherwise. Removal means destroying the
 * object, or only deactivating it when heyWhatIfInsteadOfDestroyWeJustDisable is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class DestroyIfDemoMode : MonoBehaviour
{
    /// <summary>
    /// Things to destroy if we're playing the demo
    /// </summary>
    public List<GameObject> destroyIfDemoMode;

    /// <summary>
    /// Things to destroy if we're NOT playing the demo
    /// </summary>
    public List<GameObject> destroyIfNotDemoMode;

    /// <summary>
    /// When true, listed objects stay in the scene and can be reactivated; when false, Destroy
    /// removes them at the end of the frame.
    /// </summary>
    public bool heyWhatIfInsteadOfDestroyWeJustDisable;
    
    public void OnEnable()
    {
        // OptionsManager.instance is dereferenced directly, so it must exist before this component
        // is enabled.
        if (OptionsManager.instance.demoModeEnabled)
        {
            for (int i = 0; i < destroyIfDemoMode.Count; i++)
            {
                GameObject toCheck = destroyIfDemoMode[i];
                // A slot can be empty, or its object may already be destroyed by an earlier
                // enable; Unity's null check skips both.
                if (toCheck != null)
                {
                    if (heyWhatIfInsteadOfDestroyWeJustDisable)
                        toCheck.SetActive(false);
                    else 
                        Destroy(toCheck);
                }
            }
        }
        else
        {
            for (int i = 0; i < destroyIfNotDemoMode.Count; i++)
            {
                GameObject toCheck = destroyIfNotDemoMode[i];
                if (toCheck != null)
                {
                    if (heyWhatIfInsteadOfDestroyWeJustDisable)
                        toCheck.SetActive(false);
                    else 
                        Destroy(toCheck);
                }
            }
        }
    }
}
