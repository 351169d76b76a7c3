/*
 * Unlocking runs the base skill unlock, then flags the player as having the fishing rod; its
 * rarity is fixed at 1.
 */
using UnityEngine;
using Rewired;
using FMODUnity;
using Unity.Mathematics;
using NaughtyAttributes;
using DG.Tweening;
using UnityEngine.Playables;

public class FishingLineItem : UnlockItem
{
    public override void Unlocked()
    {
        base.Unlocked();
        Player.instance.playerData.hasFishingRod = true;
    }

    public override int GetRarity()
    {
        return 1;
    }
}
