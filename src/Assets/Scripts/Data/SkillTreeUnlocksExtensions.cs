// A skill tree unlock's state, kept in the active save's UnlockableData.
public static class SkillTreeUnlocksExtensions
{
    /// <summary>
    /// Builds the skill's ID by putting skill_ before the enum value's name.
    /// </summary>
    public static string p_uniqueID(this SkillTreeUnlocks skill)
    {
        return "skill_" + skill;
    }

    public static bool IsUnlocked(this SkillTreeUnlocks skill)
    {
        // Looks the skill up in the current save's unlocks, so CrabFile.current must be set.
        return CrabFile.current.unlocks[skill].unlocked;
    }

    public static void SetSkill(this SkillTreeUnlocks skill, bool learned)
    {
        // Hands the work to SetSkillInternal.
        skill.SetSkillInternal(learned);
    }

    public static void SetSkillInternal(this SkillTreeUnlocks skill, bool learned)
    {
        Skill s = CrabFile.current.unlocks[skill];
        // True completes the save's skill entry and false resets it.
        if (learned) s.Complete();
        else s.Reset();
    }
}
