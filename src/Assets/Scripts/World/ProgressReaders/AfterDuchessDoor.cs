using UnityEngine;

/// <summary>
/// Shortcut for after duchess door.
/// </summary>
public class AfterDuchessDoor : ProgressReaderShortcut
{
}
