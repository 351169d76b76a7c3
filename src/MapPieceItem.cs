/*
 * Counts one more map piece each time KeyItem's unlock runs, and plays the pickup animation only
 * once the item is recorded in progress.
 */
using UnityEngine;
using Rewired;
using FMODUnity;
using Unity.Mathematics;
using NaughtyAttributes;
using DG.Tweening;
using UnityEngine.Playables;

public class MapPieceItem : KeyItem
{
    public override void Unlocked()
    {
        base.Unlocked();
        ProgressWriter.instance.ModifyProgress("MapPiecesUnlocked", 1);

    }

    public override void PlayPickupAnimation()
    {
        if (playPickupAnimation)
        {
            if (ProgressReader.instance.GetItem(itemName))
            {
                base.PlayPickupAnimation();
            }
        }
    }
}
