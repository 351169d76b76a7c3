/*
 * Obtaining this item also sets SlacktideFallsQuest to 4 in the current save file.
 */
using UnityEngine;

public class SlacktideFalls : Item
{
    public override void ObtainItem()
    {
        base.ObtainItem();

        CrabFile.current.SetInt("SlacktideFallsQuest", 4);
    }
}
