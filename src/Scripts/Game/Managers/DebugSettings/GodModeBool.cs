// The god-mode switches that DebugSettings.GetGodModeBool reads from the current god mode
public enum GodModeBool
{
    FreeCost,
    FreeShroom,
    FreeGlide,
    AnchorAnywhere,
    FreeHook,
    UnDamagable,
    UnTargetable,
    AirJump,
    SpamJump,
    DamagePull,
    SpeedPull,
    InfEarth,
    InfCost,
    InfShroom,
}
