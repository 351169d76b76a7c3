/*
 * Logs text to the Unity console, prefixed with its key and a colon.
 */
using UnityEngine;

public static class DebugDisplay
{
    public static void DisplayText(string key, string text, Color color)
    {
        Debug.Log(key + ": " + text);
    }
}
