public static class EditorSafety
{
    // Marks an asset changed at play time so the editor keeps the change
    public static void SetAndRegisterObjectAsDirty(UnityEngine.Object obj)
    {
#if UNITY_EDITOR
        UnityEditor.EditorUtility.SetDirty(obj);
#endif
    }
}
