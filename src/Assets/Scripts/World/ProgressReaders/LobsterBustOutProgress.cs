/*
 * Turns two transforms about the Y axis, keeping their positions, according to whether the
 * reader's choice is set in the loaded progress.
 */
using UnityEngine;

/// <summary>
/// Changes transform position of object.
/// </summary>
public class LobsterBustOutProgress : ProgressReaderBase
{
    public Transform before;
    public Transform after;

    public override void UpdateState(ProgressData data)
    {
        // When the choice is set, before turns to 90° and after to 0°; when it is not, before
        // turns to 0° and after to −90°. Only before is optional.
        if (before != null)
            before.SetPositionAndRotation(
                               before.position,
                               Quaternion.Euler(new Vector3(0, myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(ParseChoice(myChoice)) ? 90f : 0f, 0)));

        after.SetPositionAndRotation(
                         after.position,
                         Quaternion.Euler(new Vector3(0, myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(ParseChoice(myChoice)) ? 0f : -90f, 0)));
    }
}
