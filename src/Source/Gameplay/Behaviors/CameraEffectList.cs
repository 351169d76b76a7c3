public static class CameraEffectList
{
    public static bool inFishZone;

    // The optional volume carries the in-fish-zone look.
    public static void UpdatePostProcessing()
    {
        CameraController cam = CameraController.instance;
        if (cam != null && cam.optionalPostProcessing != null) cam.optionalPostProcessing.weight = inFishZone ? 1f : 0f;
    }
}
