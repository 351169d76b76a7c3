using UnityEngine;

public static class PhotoMetro
{
    // How much game time one physics step covers now, against real time (slow motion warps the throw)
    public static float FrameRateWarp(PlayerMotionState.Data data)
    {
        return Time.timeScale;
    }
}
