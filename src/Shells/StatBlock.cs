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

        public GameStat() { }

        public GameStat(TYPE location = TYPE.PERSONAL, STAT type = STAT.ATTACK, string name = "", string key = "", float level = 0)
        {
            this.location = location;
            this.type = type;
            this.name = name;
            this.key = key;
            this.level = level;
        }

        //the base level plus every active modifier
        public float value
        {
            get
            {
                float v = level;
                foreach (float mod in activeMods)
                    v += mod;
                return v;
            }
        }
    }

    public GameStat damageMultiplier = new GameStat(TYPE.PERSONAL, STAT.DAMAGE_MULTIPLIER, "Damage Multiplier", "DMG_MULT");
    public GameStat baseDamageAdditive = new GameStat(TYPE.PERSONAL, STAT.DAMAGE_ADDITIVE, "Base Damage", "DMG_ADD");
    public GameStat wisdom = new GameStat(name: "Wisdom", key: "WIS");
    public float songbirdLevel;
    public float totalWisdom() => wisdom.value;
}
