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
        if (!this.isBroken)
        {
            this.PlayCrushTutorial();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayCrushTutorial()
    {
        if (!BottleBruiser.playedGrabTutorial && InGameInputHintHandler.instance != null && InputHintHandler.instance != null)
        {
            this.isBroken = true;
            InGameInputHintHandler.PlayHint(MonoSingleton<InputHintsContentLibrary>.instance.postBruiserFight, 1f, 3, false, Vector3.zero, Quaternion.identity, null, null);
            BottleBruiser.playedGrabTutorial = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BreakBottle()
    {
        if (!this.isTutorialBoss)
        {
            if (Achievements.instance != null)
            {
                Player.instance.meleeNotify.KillData++;
            }
            if (AudioManager.instance != null)
            {
                AudioManager.PlayOneShot("event:/Dialogue/POI_BruiserFight");
            }
        }
        GameplayData.Submit("BruiserFight", "", 1f, base.gameObject, null);
        this.intactBottle.SetActive(false);
        this.brokenBottle.SetActive(true);
        DropItemsOnDeath.SetFoundBottleFlag();
        if (!this.isTutorialBoss)
        {
            SaveData.AddToProgress(this.enemy.id, Resources.Load<ItemData>("Items/BrokenBottle"));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static BottleBruiser()
    {
    }
}
