using System;

// the debug settings of each build preset
[Serializable]
public class DebugBuildPresetCollection
{
    public DebugSettings.DebugBuildSettings[] presets = new DebugSettings.DebugBuildSettings[(int)DebugSettings.DebugBuildPresets.MAX];

    public DebugSettings.DebugBuildSettings this[DebugSettings.DebugBuildPresets preset] => presets[(int)preset];
}
