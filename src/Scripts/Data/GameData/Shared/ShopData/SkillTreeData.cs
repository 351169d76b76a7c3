/*
 * Describes one purchasable skill as an asset: its labels, image, point cost, the SkillTreeUnlocks
 * value it grants, a prerequisite skill and an optional tutorial. TryPurchase charges the cost in
 * neym points unless the player is at a shop, then calls SetSkill. SetSkill applies side effects
 * tied to that skill (map layers, HUD flags, save values), records the unlock in the current
 * CrabFile, shows the tutorial and refreshes the main menu. CheckPurchase runs the same
 * affordability test without charging.
 */
using UnityEngine;
using NaughtyAttributes;

[CreateAssetMenu(fileName = "New SkillTreeData", menuName = "Game Data/UI Stuff/SkillTreeData")]
public partial class SkillTreeData : ScriptableObject
{
    public string gameObjectName;
    [Localized] public string buttonLabel;
    [Localized] public string displayTitle;
    public Sprite displayImage;
    
    public int cost; //Number from New skilltree unlock
    [OnValueChanged("SetNames")] public SkillTreeUnlocks skill;
    public string afterUnlockDialogue;
    public TutorialData tutorial;
    // A skill the crab must have learned before this one can be bought
    public SkillTreeData abilityRequirement;
    public enum SkillLine { NONE, MIND, HEART, MOVE }
    // The walker that levels up when this skill is bought
    public SkillLine skillLine;

    /// <summary>
    /// SelectionAction hands each flag, in array order, to the umami slot upgrade's SetSkill.
    /// </summary>
    public bool[] umamiUpgrades;

    //happens at start of knowing about toolitem
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SelectionAction()
    {
        foreach (var upgrades in umamiUpgrades)
        {
            SkillTreeUnlocks.u_UmamiSlotup.SetSkill(upgrades);
        }
    }

    //happens once on the UI for first state of unlockable, used to set params
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ClickAction(bool unlocked, bool isDebug)
    {
        // Only a real, non-debug unlock of the health upgrade caps health at one below the shell
        // maximum: SHELL_HP_MAX 10 with health 12 gives 9, while health 5 stays 5.
        if (unlocked && skill == SkillTreeUnlocks.u_HealthUpgrade && isDebug == false)
        {
            var shellMax = shell.SHELL_HP_MAX;
            health = Mathf.Min(health, shellMax - 1);
        }
    }

    //Called In Skill V2 array Unlock Progress for Logic for Checking Purchased
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DataCheck(UnlockableData data)
    {
        // When the given data already marks this skill unlocked, cost is replaced by the negative
        // of stockTotal.
        if (data[skill].unlocked)
        {
            cost = -stockTotal;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryPurchase()
    {
        // At a shop this step is skipped entirely, so no point check and no deduction happen
        // before the skill is learned.
        if (StatManager.instance.atShop == false)
        {
            // Example: cost 4 with 3 neym points fails before anything changes; with 4 points the
            // stat is adjusted by -4 and the purchase goes on.
            if (cost > StatManager.instance.statNeymPoints)
            {
                return false;
            }
            StatManager.instance.AdjustStat(StatManager.StatType.NEYMPOINTS, -cost, true);
        }
        // Learning comes after the charge, with isPurchase passed as true.
        SetSkill(skill, true, true);
        if (skill == SkillTreeUnlocks.k_MoonShellMod)
        {
            MainListTest();
        }

        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckPurchase(SkillTreeUnlocks choice)
    {
        // Mirrors the test in TryPurchase without deducting anything, so it can be asked
        // repeatedly without side effects.
        if (StatManager.instance.atShop == false)
        {
            if (cost > StatManager.instance.statNeymPoints)
            {
                return false;
            }
        }
        
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetSkill(SkillTreeUnlocks choice, bool learned, bool isPurchase = false)
    {
        // The side effects below key off this asset's own skill field and run only when learning;
        // unlearning goes straight to the internal flag update.
        if (learned)
        {
            if (skill == SkillTreeUnlocks.u_StatusEffect)
            {
                StatusHandlingBehaviour.unlocked = true;
            }

            if (skill == SkillTreeUnlocks.French_Boss3)
            {
                CrabFile.current.SetInt("windRayUnlocked", 1);

                // The windRayUnlocked value is written first, before the scene's FlagEvent reloads
                // its state.
                FlagEvent cutscene = FindObjectOfType<FlagEvent>();
                cutscene.LoadState();
            }

            // The lore map opens all three map layers; each of the three map skills below opens
            // just one.
            if (skill == SkillTreeUnlocks.u_LoreMap)
            {
                MiniMapRuntimeHandler.instance.ActivateOverworldMap();
                MiniMapRuntimeHandler.instance.ActivateDungeonMap();
                MiniMapRuntimeHandler.instance.ActivateBossMap();
            }
            
            if (skill == SkillTreeUnlocks.u_ExploreMap)
            {
                MiniMapRuntimeHandler.instance.ActivateOverworldMap();
            }
            
            if (skill == SkillTreeUnlocks.u_DungeonMap)
            {
                MiniMapRuntimeHandler.instance.ActivateDungeonMap();
            }
            
            if (skill == SkillTreeUnlocks.u_BossMap)
            {
                MiniMapRuntimeHandler.instance.ActivateBossMap();
            }
            
            if (skill == SkillTreeUnlocks.u_FPSDisplay)
            {
                Performance.p_HUDVisible.Set(true);
                Performance.p_TimeVisible.Set(true);
            }
            
            // General damage clears the rosary bead flag and the SynaptyX count in the save and
            // sets the shell's default knockback value to 0.62.
            if (skill == SkillTreeUnlocks.u_GeneralDamage)
            {
                CrabFile.current.SetBool(SkillTreeUnlocks.u_RosaryBead.p_uniqueID(), false);
                CrabFile.current.SetInt(SkillTreeUnlocks.u_SynaptyX.p_uniqueID(), 0);
                shell.SetValue(ValueKeys.KNOCKBACK_DEFAULT, 0.62f);
            }
        }

        // Once the moon shell mod is unlocked, learning it again skips the internal update, the
        // save entry and the tutorial; every other skill always passes this test.
        if (skill != SkillTreeUnlocks.k_MoonShellMod || SkillTreeUnlocks.k_MoonShellMod.IsUnlocked() == false)
        {
           
            skill.SetSkillInternal(learned);
            
            if (learned == true)
            {
                // The unlock is stored as the string "unlocked" under the skill's uniqueID;
                // unlearning writes nothing to the save here.
                CrabFile.current.SetString(skill.p_uniqueID(), "unlocked");
                if (tutorial)
                {
                    tutorial.ActivatePopUp();
                }
            }
        }

        // The menu refresh runs on every call, learned or not, and only after the save entry has
        // been written.
        MainMenuManager.ReCalculatePages();
        MainMenuManager.RefreshButtons();//update the first time to cut off extra button
        MainMenuManager.RefreshButtons();//update the second time to cut off extra button
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void CheckSkillTreeAchievements()
    {
        CheckAllUnlocked();
    }
}
