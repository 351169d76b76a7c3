using UnityEngine;

/// <summary>
/// Shortcut for grove bridge side area.
/// </summary>
public class GroveBridgeSideArea : ProgressReaderShortcut
{
}
