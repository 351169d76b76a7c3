/*
 * Holds one debug settings entry per build preset, with the array sized by MAX, and looks entries
 * up by preset.
 */
using System;

// The debug settings of each build preset
[Serializable]
public class DebugBuildPresetCollection
{
    public DebugSettings.DebugBuildSettings[] presets = new DebugSettings.DebugBuildSettings[(int)DebugSettings.DebugBuildPresets.MAX];

    public DebugSettings.DebugBuildSettings this[DebugSettings.DebugBuildPresets preset]
    {
        get
        {
            return presets[(int)preset];
        }
    }
}
