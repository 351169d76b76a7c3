using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Applies the user settings to the running game.
/// </summary>
public static class Settings
{
    // The scene's global post-processing volume, which the bloom and ambient occlusion settings switch
    public static PostProcessVolume mainCamGlobalVol
    {
        get
        {
            var go = GameObject.Find("Global Post Process");
            return go ? go.GetComponent<PostProcessVolume>() : null;
        }
    }

    public static void ApplyOptions()
    {
        SettingsOptionsStruct.UpdateStrings();
        UserSettings.ApplySettings();
    }
}
