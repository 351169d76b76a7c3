/*
 * Each display or graphics option pairs a short key in the user settings' value table with a
 * default index and an action that applies a chosen index. The nine static options are the
 * instances made here, and the all property lists them for UpdateStrings. UpdateStrings fills in
 * defaults for keys never saved and records each default in the defaults table when one exists.
 * Callers read a stored index with GetCurrentIndex and apply one with DoAction.
 */
using System;
using UnityEngine;

public enum ResolutionOptions { Aspect4x3, Aspect16x9, Ultrawide }
public enum DisplayOptions { Windowed, Fullscreen, Borderless }
public enum FrameRateOptions { Uncapped, VSync, VSync1_2 }

/// <summary>
/// A display or graphics setting: its key in the user settings, its default and what applying a value does.
/// </summary>
public class SettingsOptionsStruct
{
    public string stringIndex;
    public int defaultValue;
    public Action<int> action;

    public SettingsOptionsStruct(string stringIndex, int defaultValue, Action<int> action)
    {
        this.stringIndex = stringIndex;
        this.defaultValue = defaultValue;
        this.action = action;
    }

    public int GetCurrentIndex()
    {
        return UserSettings.GetInt(stringIndex);
    }

    public void DoAction(int value)
    {
        action(value);
    }

    /// <summary>
    /// The default of 2 is a quality level index. The chosen level goes to Unity's QualitySettings
    /// and is also recorded in the user settings.
    /// </summary>
    public static SettingsOptionsStruct graphicsQuality = new SettingsOptionsStruct("gfx", 2, v =>
    {
        QualitySettings.SetQualityLevel(v);
        UserSettings.current.SetGraphicsQuality(v);
    });
    public static SettingsOptionsStruct stereoRender = new SettingsOptionsStruct("str", 0, v => { });
    /// <summary>
    /// Defaults are stored as enum ordinals: Fullscreen is 1 by DisplayOptions' declaration order.
    /// </summary>
    public static SettingsOptionsStruct displayMode = new SettingsOptionsStruct("dis", (int)DisplayOptions.Fullscreen, v => UserSettings.SetDisplayMode());
    public static SettingsOptionsStruct frameRateCap = new SettingsOptionsStruct("fps", 0, v => UserSettings.SetFramerateCap());
    public static SettingsOptionsStruct textureQuality = new SettingsOptionsStruct("tex", 0, v => UserSettings.current.SetTextureQuality(v));
    /// <summary>
    /// Only a stored 1 switches the effect on; any other value turns it off.
    /// </summary>
    public static SettingsOptionsStruct motionBlurEnabled = new SettingsOptionsStruct("mb", 1, v => UserSettings.current.SetMotionBlur(v == 1));
    public static SettingsOptionsStruct sunShaftsEnabled = new SettingsOptionsStruct("sun", 1, v => UserSettings.current.SetSunShafts(v == 1));
    public static SettingsOptionsStruct aspectRatio = new SettingsOptionsStruct("res", (int)ResolutionOptions.Aspect16x9, v => UserSettings.SetResolution());
    public static SettingsOptionsStruct displayResolution = new SettingsOptionsStruct("resIndex", 1, v => UserSettings.SetResolution());

    static SettingsOptionsStruct[] all
    {
        get
        {
            return new[] { graphicsQuality, stereoRender, displayMode, frameRateCap, textureQuality, motionBlurEnabled, sunShaftsEnabled, aspectRatio, displayResolution };
        }
    }

    /// <summary> Gives every setting missing from the user settings its default. </summary>
    public static void UpdateStrings()
    {
        foreach (var option in all)
        {
            // Existing keys are left alone, so a value the player saved is never replaced by a
            // default.
            if (!UserSettings.current.valueTable.ContainsKey(option.stringIndex))
                UserSettings.SetInt(option.stringIndex, option.defaultValue);
            UserSettings._defaults?.valueTable.TryAdd(option.stringIndex, option.defaultValue);
        }
    }
}
