using UnityEngine;

/// <summary>
/// Shortcut for grove gate.
/// </summary>
public class GroveGateShortcut : ProgressReaderShortcut
{
}
