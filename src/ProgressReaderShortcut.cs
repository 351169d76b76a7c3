/*
 * Adds nothing to ProgressReaderAnimator and behaves exactly like it.
 */
using UnityEngine;

public class ProgressReaderShortcut : ProgressReaderAnimator
{
}
