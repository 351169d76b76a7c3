/*
 * A crab enemy that breaks its bottle when animation event 2 fires: the intact model is swapped
 * for the broken one and progress flags are recorded. Outside the tutorial, it also adds
 * achievement progress, plays a dialogue line and gives the player a broken bottle item.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BottleBruiser : Crab
{
    public GameObject intactBottle;
    public GameObject brokenBottle;
    public GameObject[] oldHitboxes;
    public GameObject[] newHitboxes;
    public bool isBroken;
    public bool hasRooted;
    public bool isTutorialBoss;
    /// <summary>
    /// Static, so the crush tutorial plays at most once per run across all instances.
    /// </summary>
    public static bool playedGrabTutorial;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AnimationTrigger(int index)
    {
        base.AnimationTrigger(index);
        if (index != 2)
        {
            return;
        }
        Debug.Log("Breaking Bottle");
        this.BreakBottle();
        // PlayCrushTutorial is the only code that sets isBroken, so this check skips the popup
        // only after the popup has already been shown.
        if (!this.isBroken)
        {
            this.PlayCrushTutorial();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayCrushTutorial()
    {
        // Needs the GUI to exist and the tutorial to be unread; for example, an unread tutorial
        // with no GUI manager shows nothing and leaves both flags unset.
        if (!BottleBruiser.playedGrabTutorial && GUIManager.instance != null && TutorialCollection.HasUnread(TutorialCollection.Tutorials.CrushPeril))
        {
            this.isBroken = true;
            TutorialPopup.ActivatePopUp(TutorialCollection.Tutorials.CrushPeril, 1f);
            BottleBruiser.playedGrabTutorial = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BreakBottle()
    {
        if (!this.isTutorialBoss)
        {
            if (AchievementManager.noDevToolsUsed)
            {
                AchievementManager.AddProgress("BruiserFight");
            }
            if (AudioManager.instance != null)
            {
                AudioManager.PlayOneShot("event:/Dialogue/POI_BruiserFight");
            }
        }
        // Both progress flags and the model swap apply to tutorial and non-tutorial fights alike.
        ProgressWriter.instance.SetProgress("BruiserFight", ProgressReaderBase.ChoiceEnum.None);
        this.intactBottle.SetActive(false);
        this.brokenBottle.SetActive(true);
        ProgressWriter.instance.SetProgress("FoundBottle", ProgressReaderBase.ChoiceEnum.None);
        if (!this.isTutorialBoss)
        {
            // Adds one broken bottle, loaded from the Resources path given here, to the current
            // save's inventory.
            CrabFile.current.inventoryData.AdjustAmount(Resources.Load<CollectableItemData>("Items/BrokenBottle"), 1);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static BottleBruiser()
    {
    }
}
