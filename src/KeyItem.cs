/*
 * A pickup that records itself in progress under itemName, as a plain flag when choice is None or
 * as a ChoiceEnum value otherwise. ObtainItem compares the stored state with this item's choice to
 * decide between unlocking, keeping or removing it. CheckProgressData repeats the removal rules
 * whenever save data finishes loading, through a static event subscribed in Awake and released in
 * OnDestroy. DelayedPickupRoutine plays the acquire music and dialogue after the visual delay,
 * releases the input lock in most branches, hides the held collectible model and destroys the
 * item.
 */
using UnityEngine;
using Rewired;
using FMODUnity;
using System.Collections.Generic;
using System.Collections;
using Unity.Mathematics;
using NaughtyAttributes;
using DG.Tweening;
using UnityEngine.Playables;

public class KeyItem : Item
{
    public ProgressReaderBase.ChoiceEnum choice = ProgressReaderBase.ChoiceEnum.Default;
    public string acquireMusic;
    public bool destroyIfUnlocked;
    public string acquireDialogue;
    // The progress the key item sets, the line said when its choice is taken, whether only the first pickup hides the claw's model
    public string itemName, choiceDialogue;
    public bool firstDelayedPickupOnly;

    public override void ObtainItem()
    {
        base.ObtainItem();

        // A None item is a plain flag: unclaimed ones unlock, claimed ones stay unless
        // destroyIfUnlocked is set.
        if (choice == ProgressReaderBase.ChoiceEnum.None)
        {
            if (!ProgressReader.instance.GetItem(itemName))
            {
                Unlocked();
                FMODUnity.RuntimeManager.PlayOneShotAttached("event:/SFX/Collect/CollectItemJelly", gameObject);
            }
            else
            {
                if (destroyIfUnlocked)
                {
                    Destroy();
                }
            }
        }
        else
        {
            if (!ProgressReader.instance.GetItem(itemName))
            {
                // Default unlocks an unclaimed item without comparing any stored choice.
                if (choice == ProgressReaderBase.ChoiceEnum.Default)
                {
                    Unlocked();
                    FMODUnity.RuntimeManager.PlayOneShotAttached("event:/SFX/Collect/CollectItemJelly", gameObject);
                }
                else if (choice == ProgressReader.instance.GetChoice(itemName, choice))
                {
                    Unlocked();
                    FMODUnity.RuntimeManager.PlayOneShotAttached("event:/SFX/Collect/CollectItemJelly", gameObject);
                }
                else
                {
                    Destroy();
                }
            }
            else
            {
                // Once claimed, the item is removed when a different non-Default choice is stored
                // or destroyIfUnlocked is set; a stored Default keeps it.
                ProgressReaderBase.ChoiceEnum currentChoice = ProgressReader.instance.GetChoice(itemName, choice);
                if ((choice != currentChoice && currentChoice != ProgressReaderBase.ChoiceEnum.Default) || destroyIfUnlocked)
                {
                    Destroy();
                }
            }
        }
    }

    public virtual void Unlocked()
    {
        if (choice == ProgressReaderBase.ChoiceEnum.None)
        {
            // None items store true; every other choice stores the choice itself, which GetChoice
            // later compares.
            ProgressWriter.instance.SetProgress(itemName, ProgressReaderBase.ChoiceEnum.None, true);
        }
        else
        {
            ProgressWriter.instance.SetProgress(itemName, choice);
        }
    }

    public override void Awake()
    {
        // Unsubscribing in OnDestroy keeps the static event from calling into a destroyed item.
        SaveDataMgr.OnProgressDataLoaded += CheckProgressData;

        base.Awake();
    }

    public void OnDestroy()
    {
        SaveDataMgr.OnProgressDataLoaded -= CheckProgressData;
    }

    public void CheckProgressData(ProgressData data)
    {
        // Only data that is now SaveDataMgr.data counts; other loaded ProgressData instances are
        // ignored.
        if (data == SaveDataMgr.data)
        {
            if (ProgressReader.instance.GetItem(itemName))
            {
                if (!string.IsNullOrEmpty(itemName))
                {
                    if (destroyIfUnlocked)
                    {
                        Destroy();
                    }
                    else if (choice != ProgressReaderBase.ChoiceEnum.None)
                    {
                        if (choice != ProgressReader.instance.GetChoice(itemName, choice))
                        {
                            Destroy();
                        }
                    }
                }
            }
        }
    }

    public override IEnumerator DelayedPickupRoutine(float visualDelay)
    {
        yield return new WaitForSeconds(visualDelay);
        if (!string.IsNullOrEmpty(acquireMusic))
        {
            RuntimeManager.PlayOneShot(acquireMusic);
        }
        if (choice == ProgressReaderBase.ChoiceEnum.None)
        {
            // A None item with an empty acquireDialogue shows nothing and leaves the input lock as
            // it is.
            if (acquireDialogue != "")
            {
                DOText(acquireDialogue, speakerName);
                FindObjectOfType<Player>().SetInputLock(false);
            }
        }
        else
        {
            if (choice == ProgressReaderBase.ChoiceEnum.Default)
            {
                DOText(choiceDialogue, speakerName);
            }
            else if (choice == ProgressReader.instance.GetChoice(itemName, choice))
            {
                DOText(choiceDialogue, speakerName);
            }
            else
            {
                DOText(destroyDialogue, speakerName);
            }
            // Choice items release the input lock in every branch.
            FindObjectOfType<Player>().SetInputLock(false);
        }
        if (!firstDelayedPickupOnly)
        {
            // The bone path is fixed, so renaming any bone in the player rig makes Find return
            // null and the model stays visible.
            if (FindObjectOfType<Player>().transform.Find("PivotAnchor/move_me/Moveset/Root/Spine1/Spine2/Spine3/Clavicle_Right/Shoulder_Right/Elbow_Right/Wrist_Right/Weapon_Mounter_Right/Collectible_Prefab") != null)
            {
                FindObjectOfType<Player>(true).transform.Find("PivotAnchor/move_me/Moveset/Root/Spine1/Spine2/Spine3/Clavicle_Right/Shoulder_Right/Elbow_Right/Wrist_Right/Weapon_Mounter_Right/Collectible_Prefab").gameObject.SetActive(false);
            }
        }
        Destroy();
    }
}
