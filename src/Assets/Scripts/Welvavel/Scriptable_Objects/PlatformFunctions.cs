/*
 * IsSwitch is true only when the game runs on the Switch platform.
 */
using UnityEngine;

public static class PlatformFunctions
{
    public static bool IsSwitch { get { return Application.platform == RuntimePlatform.Switch; } }
}
