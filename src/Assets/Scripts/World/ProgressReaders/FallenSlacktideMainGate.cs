using UnityEngine;

/// <summary>
/// Shortcut for main gate bicycle pump.
/// </summary>
public class FallenSlacktideMainGate : ProgressReaderShortcut
{
}
