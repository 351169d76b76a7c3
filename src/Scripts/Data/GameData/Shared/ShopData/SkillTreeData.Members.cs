using System;

// The other half of SkillTreeData: the shell a skill works on, how often it can be bought, the tree's completion.
public partial class SkillTreeData
{
    Shell shell { get { return Player.instance.shell; } }

    float health
    {
        get
        {
            return shell.health;
        }
        set
        {
            shell.health = value;
        }
    }

    int stockTotal { get { return CrabFile.current.unlocks[skill].GetMax(); } }

    // The moon shell mod changes what the inventory's lists hold: they are sorted and set up again
    void MainListTest()
    {
        CrabFile.current.inventoryData.OnInventoryUpdated();
    }

    // Every skill of the tree learned: the achievement counts it
    public static void CheckAllUnlocked()
    {
        foreach (SkillTreeUnlocks s in Enum.GetValues(typeof(SkillTreeUnlocks)))
            if (!s.IsUnlocked()) return;
        AchievementManager.AddProgress("SkillTreeComplete");
    }

    // A purchase changed what the player can pay: the tree's buttons show again which skills they can buy
    public static void UpdateGreenSkillVisuals()
    {
        foreach (SkillTreeButtonFlag button in UnityEngine.Object.FindObjectsOfType<SkillTreeButtonFlag>())
            button.UpdateDisplay();
    }
}
