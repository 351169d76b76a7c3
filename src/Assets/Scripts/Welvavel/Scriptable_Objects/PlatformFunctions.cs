using UnityEngine;

public static class PlatformFunctions
{
    public static bool IsSwitch => Application.platform == RuntimePlatform.Switch;
}
