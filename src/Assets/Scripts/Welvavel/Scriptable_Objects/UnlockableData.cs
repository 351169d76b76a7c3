/*
 * Holds skill progress as lists of TreeSkill and WorldSkill objects, plus dictionaries keyed by
 * their enum values that the indexers and most methods read. Unity does not serialize the
 * Dictionary fields, so after the asset loads they stay null until RebuildDictionaries runs.
 * NewGame builds the lists from the enums, names the skills, fills the skillLT and worldSkillLT
 * order lists, sets two empty umami slots and then rebuilds the dictionaries. AnySkillsTrue reads
 * CrabFile.current.unlocks rather than this object's own data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Cinemachine;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/UnlockableData")]
public class UnlockableData : ScriptableObject
{
    public List<TreeSkill> skills;

    // The kinds of unlockable an accessory can be
    public enum Unlockable { UmamiBottle, FishingLine }

    [HideInInspector]
    public List<SkillTreeUnlocks> skillLT;

    public List<WorldSkill> worldSkills;

    [HideInInspector]
    public List<SkillWorldUnlocks> worldSkillLT;

    [Serializable]
    public class UmamiSlot
    {
        public string name;
    }

    // The umami techniques equipped, by name ("" = empty slot)
    public UmamiSlot[] umamiSlots;

    public Dictionary<SkillTreeUnlocks, TreeSkill> skillTreeDict;
    public Dictionary<SkillWorldUnlocks, WorldSkill> worldSkillDict;

    //Tree functionality
    public Skill this[SkillTreeUnlocks e] {
        get => skillTreeUnlocksDict[e];
    }

    public Skill this[SkillWorldUnlocks e] {
        get => worldSkillUnlocksDict[e]; 
    }

    /// <summary>
    /// list 0 selects the tree dictionary and any other number the world one; index is cast to that
    /// enum, so it must be one of its values.
    /// </summary>
    public Skill this[int list, int index] {
        get => (list == 0) ? skillTreeUnlocksDict[(SkillTreeUnlocks)index] : worldSkillUnlocksDict[(SkillWorldUnlocks)index];
    }


    /// <summary>
    /// These properties only expose the skillTreeDict and worldSkillDict fields; setting one
    /// replaces the field itself.
    /// </summary>
    public Dictionary<SkillTreeUnlocks, TreeSkill> skillTreeUnlocksDict
    {
        get => skillTreeDict;
        set => skillTreeDict = value;
    }

    public Dictionary<SkillWorldUnlocks, WorldSkill> worldSkillUnlocksDict
    {
        get => worldSkillDict;
        set => worldSkillDict = value;
    }

    [Button]
    public void GetTotalFromPassenger()
    {
        // Keys are copied to an array first, so the loop does not enumerate the dictionary while
        // skills change. Only keys whose int value is 10 to 19 are checked, and any with a count
        // above zero is marked complete.
        var keysCopy = new SkillTreeUnlocks[skillTreeUnlocksDict.Count];
        skillTreeUnlocksDict.Keys.CopyTo(keysCopy, 0);
        foreach (var key  in keysCopy)
        {
            if ((int)key < 10 || (int)key >= 20)
                continue;

            var skill = skillTreeUnlocksDict[key];


            if (skill.GetCount() > 0)
                skill.Complete();
        }
    }

    [Button]
    public void AssignNames()
    {
        foreach (var skill in skills)
        {
            skill.ChangeName();
        }
        foreach (var skill in worldSkills)
        {
            skill.ChangeName();
        }
    }

    [Button("Debug: Reset Arrays to Max")]
    public void ResetArraysToMax()
    {
        // Every enum value must map to a non-null skill in the dictionaries, or the Reset calls
        // below throw.
        Array array = Enum.GetValues(typeof(SkillTreeUnlocks));
        Array array2 = Enum.GetValues(typeof(SkillWorldUnlocks));

        for (int i = 0; i < array.Length; i++)
        {
            var skilled = this[(SkillTreeUnlocks)array.GetValue(i)];
            skilled.Reset();
        }

        for (int i = 0; i < array2.Length; i++)
        {
            var skilled = this[(SkillWorldUnlocks)array2.GetValue(i)];
            skilled.Reset();
        }
    }

    public void AddNewSkills()
    {

    }

    public int currentRequiredRelics
    {
        get
        {
            var key = SkillTreeUnlocks.RelicTrader_RelicRequirement;
            var skill = this[key];
            // Example: a completed skill at count 1 of max 3 gives 8 + 2 + 2 = 12; an incomplete
            // one at count 0 of max 3 gives 9 + 6 = 15.
            int relicRequirement = skill.complete ? 8 : 9;

            for (int count = skill.GetCount(); count < skill.GetMax(); count++)
            {
                //Each level left until the skill is maxed
                relicRequirement += 2; //Increment required relics by 2
            }

            return relicRequirement;
        }
    }


    public void MaxAllSkills()
    {
        Array array = Enum.GetValues(typeof(SkillTreeUnlocks));
        Array array2 = Enum.GetValues(typeof(SkillWorldUnlocks));

        for (int i = 0; i < array.Length; i++)
        {
            this[(SkillTreeUnlocks)array.GetValue(i)].Complete();
        }

        for (int i = 0; i < array2.Length; i++)
        {
            this[(SkillWorldUnlocks)array2.GetValue(i)].Complete();
        }
    }

    public bool AnySkillsTrue()
    {
        Array array = Enum.GetValues(typeof(SkillTreeUnlocks));
        Array array2 = Enum.GetValues(typeof(SkillWorldUnlocks));

        for (int i = 0; i < array.Length; i++)
        {
            // Stops at the first completed skill found in either enum.
            if (CrabFile.current.unlocks[(SkillTreeUnlocks)array.GetValue(i)].complete)
                return true;
        }

        for (int i = 0; i < array2.Length; i++)
        {
            if (CrabFile.current.unlocks[(SkillWorldUnlocks)array2.GetValue(i)].complete)
                return true;
        }

        return false;
    }

    [Button]
    public void Init()
    {
    }

    /// <summary> A new game's skills: every skill once, none unlocked. </summary>
    public void NewGame()
    {
        // Enum.GetValues lists aliased names of one value more than once, and Distinct keeps a
        // single skill per value; both lists follow the order GetValues returns.
        skills = ((SkillTreeUnlocks[])Enum.GetValues(typeof(SkillTreeUnlocks))).Distinct().Select(e => new TreeSkill(e)).ToList();
        worldSkills = ((SkillWorldUnlocks[])Enum.GetValues(typeof(SkillWorldUnlocks))).Distinct().Select(e => new WorldSkill(e)).ToList();
        AssignNames();
        skillLT = skills.Select(x => x.id).ToList();
        worldSkillLT = worldSkills.Select(x => x.id).ToList();
        umamiSlots = new[] { new UmamiSlot { name = "" }, new UmamiSlot { name = "" } };
        RebuildDictionaries();
    }

    public void RebuildDictionaries()
    {
        // New empty dictionaries drop any keys left from earlier data before
        // RegenerateDictionaries refills them.
        skillTreeDict = new Dictionary<SkillTreeUnlocks, TreeSkill>();
        worldSkillDict = new Dictionary<SkillWorldUnlocks, WorldSkill>();
        RegenerateDictionaries();
    }

    public void CreateLT()
    {
        //fill skillLT list with every enum in SkillTreeUnlocks order
        int i = 0;
        // Both order lists are appended to, not cleared, so entries already present stay ahead of
        // the new ones; the skills lists only receive placeholder entries until they are at least
        // as long as the enum.
        foreach (var val in Enum.GetValues(typeof(SkillTreeUnlocks)))
        {
            //while skillslist index isnt the correct integer, fill out rest of list with thrash
            while (skills.Count < i + 1)
            {
                skills.Add(new TreeSkill(SkillTreeUnlocks.PillarJump_VerticalRange));
            }

            skillLT.Add((SkillTreeUnlocks)val);
            i++;
        }

        //Do Exactly the same thing but for world skills
        int j = 0;
        foreach (var val in Enum.GetValues(typeof(SkillWorldUnlocks)))
        {
            //while skillslist index isnt the correct integer, fill out rest of list with thrash
            while (worldSkills.Count < j + 1)
            {
                worldSkills.Add(new WorldSkill(SkillWorldUnlocks.TrashIsland_All));
            }

            worldSkillLT.Add((SkillWorldUnlocks)val);
            j++;
        }
    }


    public int GetCount(System.Type e)
    {
        // Counts list entries, not enum values; any other type gives 0.
        if (e == typeof(SkillTreeUnlocks))
            return skills.Count;

        if (e == typeof(SkillWorldUnlocks))
            return worldSkills.Count;

        return 0;
    }

    public int GetIndex(Enum e)
    {
        // Returns the position in the order list, or -1 when absent; an enum of any other type
        // gives 0, the same as the first position.
        if (e.GetType() == typeof(SkillTreeUnlocks))
            return skillLT.IndexOf((SkillTreeUnlocks)e);

        if (e.GetType() == typeof(SkillWorldUnlocks))
            return worldSkillLT.IndexOf((SkillWorldUnlocks)e);

        return 0;
    }

    public int GetSkillIndex(SkillTreeUnlocks choice)
    {
        // FindIndex returns the first matching skill's position, or -1.
        return skills.FindIndex(x => x.id == choice);
    }

    public int GetSkillIndex(SkillWorldUnlocks choice)
    {
        return worldSkills.FindIndex(x => x.id == choice);
    }

    public void RegenerateDictionaries()
    {
        var array = Enum.GetValues(typeof(SkillTreeUnlocks));
        for (int i = 0; i < array.Length; i++)
        {
            // Writes into the existing dictionaries, so RebuildDictionaries or an earlier
            // assignment must have created them. A value with no matching skill is stored as null,
            // and when one value appears twice, the first skill in the list wins.
            var treeSkill = skills.Find(x => x.id == (SkillTreeUnlocks)array.GetValue(i));
            skillTreeUnlocksDict[(SkillTreeUnlocks)array.GetValue(i)] = treeSkill;
        }

        var array2 = Enum.GetValues(typeof(SkillWorldUnlocks));
        for (int i = 0; i < array2.Length; i++)
        {
            var worldSkill = worldSkills.Find(x => x.id == (SkillWorldUnlocks)array2.GetValue(i));
            worldSkillUnlocksDict[(SkillWorldUnlocks)array2.GetValue(i)] = worldSkill;
        }
    }
}
