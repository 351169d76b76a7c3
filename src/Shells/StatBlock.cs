/*
 * Keeps stats as GameStat entries, each a level with a list of modifiers. Writes through SetValue
 * raise OnChanged; writes through amount, level or the constructor change the stat without notice.
 * The block's wisdom stat drives totalWisdom through value, so its modifiers count there.
 * HitModType is a flags enum tested by the Is extension.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StatBlock
{
    public enum TYPE { PERSONAL, GLOBAL }
    public enum STAT { ATTACK, DEFENSE, HEALTH, DAMAGE_MULTIPLIER, DAMAGE_ADDITIVE }
    public enum StatType { Attack, Defense, Health, Stamina }

    public class GameStatUpdatedEvent { }

    [Serializable]
    public class GameStat
    {
        public TYPE location;
        public STAT type;
        public string name;
        public string key;
        public float level;
        public List<float> activeMods = new List<float>();
        // As a stowaway's stat: a plain stat, a hit modifier (sub_type) or nothing; a hit modifier may count for each stowaway equipped
        public StatBlockType blockType = StatBlockType.STAT;
        public HitModType sub_type;
        public bool each_stow_equipped;

        /// <summary>
        /// Plain alias of level: ignores activeMods and raises no OnChanged.
        /// </summary>
        public float amount
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        /// <summary>
        /// Leaves location PERSONAL, type ATTACK, level 0, and name and key null.
        /// </summary>
        public GameStat() { }

        public GameStat(TYPE location = TYPE.PERSONAL, STAT type = STAT.ATTACK, string name = "", string key = "", float level = 0)
        {
            this.location = location;
            this.type = type;
            this.name = name;
            this.key = key;
            this.level = level;
        }

        public event Action OnChanged;

        public void SetValue(float v)
        {
            level = v;
            OnChanged?.Invoke();
        }

        //The base level plus every active modifier
        public float value
        {
            get
            {
                // E.g. level 2 with activeMods {0.5, -1} gives 1.5; an empty list gives level.
                float v = level;
                foreach (float mod in activeMods)
                    v += mod;
                return v;
            }
        }
    }

    public GameStat damageMultiplier = new GameStat(TYPE.PERSONAL, STAT.DAMAGE_MULTIPLIER, "Damage Multiplier", "DMG_MULT");
    public GameStat baseDamageAdditive = new GameStat(TYPE.PERSONAL, STAT.DAMAGE_ADDITIVE, "Base Damage", "DMG_ADD");
    /// <summary>
    /// Named arguments leave location PERSONAL, type ATTACK and level 0.
    /// </summary>
    public GameStat wisdom = new GameStat(name: "Wisdom", key: "WIS");
    public float songbirdLevel;

    public float totalWisdom()
    {
        return wisdom.value;
    }
}

public enum StatBlockType { NONE, SUB, STAT }

/// <summary>
/// Powers of two, so VICTIM | CRIT (3) holds both.
/// </summary>
[Flags] public enum HitModType { NONE = 0, VICTIM = 1, CRIT = 2 }

public static class HitModTypeExtensions
{
    // Whether the modifier holds the flag; match is the part it holds
    public static bool Is(this HitModType type, HitModType flag, out HitModType match)
    {
        // E.g. VICTIM | CRIT with flag CRIT gives match CRIT and true; NONE gives NONE and false.
        match = type & flag;
        return match != 0;
    }
}
