using System;

// The other half of SkillTreeData: the shell a skill works on, how often it can be bought, the tree's completion.
public partial class SkillTreeData
{
    Shell shell => Player.instance.shell;
    float health { get => shell.health; set => shell.health = value; }
    int stockTotal => CrabFile.current.unlocks[skill].GetMax();

    // the moon shell mod changes what the inventory's lists hold: they are sorted and set up again
    void MainListTest() => CrabFile.current.inventoryData.OnInventoryUpdated();

    // every skill of the tree learned: the achievement counts it
    public static void CheckAllUnlocked()
    {
        foreach (SkillTreeUnlocks s in Enum.GetValues(typeof(SkillTreeUnlocks)))
            if (!s.IsUnlocked()) return;
        AchievementManager.AddProgress("SkillTreeComplete");
    }

    // a purchase changed what the player can pay: the tree's buttons show again which skills they can buy
    public static void UpdateGreenSkillVisuals()
    {
        foreach (SkillTreeButtonFlag button in UnityEngine.Object.FindObjectsOfType<SkillTreeButtonFlag>())
            button.UpdateDisplay();
    }
}
