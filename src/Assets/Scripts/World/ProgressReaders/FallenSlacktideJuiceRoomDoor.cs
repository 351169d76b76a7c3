/*
 * Adds no members and behaves exactly as ProgressReaderShortcut.
 */
using UnityEngine;

public class FallenSlacktideJuiceRoomDoor : ProgressReaderShortcut
{
}
