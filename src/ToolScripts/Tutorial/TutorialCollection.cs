using System;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "NewTutorialCollection", menuName = "Game Data/UI Stuff/Tutorial Data Collection")]
public class TutorialCollection : ScriptableObject
{
    public TutorialData[] tutorials;

    [NonSerialized] public int placedThisFrame;

    public void OnEnable()
    {
        // Unsubscribing first means repeated OnEnable calls leave exactly one handler.
        SaveDataMgr.OnProgressDataLoaded -= LoadSeen;
        SaveDataMgr.OnProgressDataLoaded += LoadSeen;
        if (tutorials == null) return;
        // Adds each tutorial to the shared database once and skips null entries. Nothing is ever
        // removed here.
        foreach (TutorialData d in tutorials)
            if (d && !TutorialData.database.Contains(d)) TutorialData.database.Add(d);
    }

    public static TutorialData GetTutorial(Tutorials goal)
    {
        // Returns the first match by type across every loaded collection, or null when none is
        // loaded.
        return TutorialData.database.FirstOrDefault(i => i.tutorialType == goal);
    }

    public static bool SeenTutorial(Tutorials goal)
    {
        // Throws when no tutorial of that type is loaded.
        return GetTutorial(goal).unlocked;
    }

    public static bool HasUnread(Tutorials goal)
    {
        return !SeenTutorial(goal);
    }

    // Whether the active save has seen this tutorial's popup (or side prompt)
    public static bool Seen(string id, bool isSidePrompt = false)
    {
        // A missing entry, or a count of 0, means the tutorial is unseen.
        return CrabFile.current.progressData.tutorials.tutorialTable.TryGetValue(CrabFile.GetTutorialID(id, isSidePrompt), out int seen) && seen >= 1;
    }

    // A loaded save lists its seen tutorials again and keeps its done side prompts done
    public static void LoadSeen(ProgressData progress)
    {
        var table = progress.tutorials.tutorialTable;
        foreach (TutorialData d in TutorialData.database)
        {
            string id = d.tutorialType.ToString();
            // A finished side prompt also marks the tutorial unlocked, so side 1 with popup 0
            // gives both completed and unlocked.
            d.completed = table.TryGetValue(CrabFile.GetTutorialID(id, true), out int side) && side >= 1;
            d.unlocked = d.completed || table.TryGetValue(CrabFile.GetTutorialID(id, false), out int popup) && popup >= 1;
        }
    }

    // A skill or adaptation a patch added: a save that lacks the master list's item at itemIndex is handed it now
    public bool HandlePatchUnlock(int itemIndex, out CollectableItemData unlock)
    {
        // A negative index hands out nothing, and an index past the list throws. An item that is
        // already owned is left alone and the result is false.
        unlock = itemIndex >= 0 ? InventoryMasterList.staticList[itemIndex] : null;
        if (!unlock || CrabFile.current.inventoryData.HasItem(unlock)) return false;
        CrabFile.current.inventoryData.AdjustAmount(unlock, 1);
        return true;
    }

    #region Copytool
    
    //DO NOT DELETE THESE!!
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TutorialData GetPopup(TutorialCollection.Tutorials goal)
    {
        // Searches this collection only, unlike GetTutorial.
        return tutorials.FirstOrDefault(i => i.tutorialType == goal);
    }

    /// <summary>
    /// Saved tutorial state is keyed by member name through ToString, so renaming a member loses
    /// its saved state.
    /// </summary>
    public enum Tutorials
    {
        DebugTest,
        Sword,
        Dodge,
        Jump,
        Climb,
        String,
        Block,
        Peril,
        BloodStarWhole,
        UmamiIncrease,
        BarbedHooks,
        Camera,
        Movement,
        Sprint,
        DONOTUSE,
        Float,
        GetKelpHearts,
        Heal,
        Focus,
        MSS,
        ShellAbility,
        Shelleport,
        LurePouch,
        CrushPeril,
        LevelUp,

        #region SKILL

        TechRoyalWave,
        TechMantisPunch,
        TechBubbleBullet,
        TechEelectrocute,
        TechBobbitTrap,
        TechUrchinToss,
        TechSpectralTentacle,
        TechFiddlersCrescendo,
        TechFuriousMolt,

        #endregion

        UmamiAttacks,
        AssistMode,
        TechSnailSanctum,
        KillPrawnathan,
        Roll,
        ChargeAttack,
        Skill_Fishing,
        Skill_Skewer,
        Skill_Plunge,
        Skill_Dispatch,
        Skill_ScrapHammer,
        Skill_WaveBreaker,
        Skill_Parry,
        Skill_Riposte,
        Skill_SelfRepair,
        Skill_Kintsugi,
        Skill_AirDodge,
        Skill_Skedaddle,
        Skill_EbbAndFlow,
        CorpseRun,
        PoiseBreak,
        Stowaways,
        ShellInsurance,
        ShellWeight,

        Max,
        DEFAULT,
        SWARMITE_INTERACTIONS
    }
    //DO NOT DELETE THESE!!
    
    #endregion
}
