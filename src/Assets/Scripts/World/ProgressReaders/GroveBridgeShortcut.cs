using UnityEngine;

/// <summary>
/// Shortcut for grove bridge.
/// </summary>
public class GroveBridgeShortcut : ProgressReaderShortcut
{

}
