/*
 * Unlocks its choiceItem power through the SkillWorldManager. ObtainItem removes the item once
 * ShrineUnlockDash is completed; otherwise it unlocks, plays acquireMusic and the pickup animation
 * while ObtainedDashUnlock is unrecorded or testing is on, and else turns off the animation and
 * removes the item.
 */
using UnityEngine;
using Rewired;
using FMODUnity;
using Unity.Mathematics;
using NaughtyAttributes;
using DG.Tweening;
using UnityEngine.Playables;

public class UnlockItem : Item
{
    public SkillWorldUnlocks choiceItem;

    public string acquireMusic;

    public override void ObtainItem()
    {
        if (ProgressReader.instance.GetCompleted("ShrineUnlockDash"))
        {
            Destroy();
        }
        else if (!ProgressReader.instance.GetProgress("ObtainedDashUnlock", ProgressReaderBase.ChoiceEnum.None) || ProgressReader.instance.testing)
        {
            Unlocked();
            FMODUnity.RuntimeManager.PlayOneShotAttached(acquireMusic, gameObject);
            PlayPickupAnimation();
        }
        else 
        {
            playPickupAnimation = false;
            Destroy();
        }
    }

    public virtual void Unlocked()
    {
        FindObjectOfType<SkillWorldManager>().UnlockPower(choiceItem);
    }
}
