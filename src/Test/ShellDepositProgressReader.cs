/*
 * Adds no members, so it behaves exactly like ProgressReaderShortcut under its own type name.
 */
using UnityEngine;

public class ShellDepositProgressReader : ProgressReaderShortcut
{
    
}
