/*
 * Data asset for one stowaway: its mods, weight, stat gates and shop info, plus runtime flags that
 * are not saved. Instance helpers ask PassengerManager whether it is equipped, compare its weight
 * against GameDataStorage's current and maximum stowaway weight, and total its mod values by type.
 * Static helpers build TextMeshPro rich-text lines for stats and add up the modifiers of a list of
 * passengers, and the gate checks compare levelGate entries against the player's stats or a given
 * number.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "NewPassengerData", menuName = "Game Data/Equippables/Passenger Data")]
public class StowawayCollectable : CollectableItemData
{
    [BoxGroup("Gameplay Data"), SerializeField]
    public StowawayMod[] modList;
    [BoxGroup("Gameplay Data")]
    public int weight;
    [BoxGroup("Gameplay Data")]
    public bool worksWhileNaked;
    [BoxGroup("Gameplay Data")]
    public StatBlock.GameStat[] stats;
    [BoxGroup("Shop Info"), SerializeField]
    public int clipCost;
    [BoxGroup("Shop Info"), SerializeField]
    public StowawaySize size;
    [BoxGroup("Gameplay Data")]
    public StatBlock.GameStat[] levelGate;
    public POPUPCollectableData popupCollectableData;
    // While equipped: held, lost on death, its model riding the crab; every pickup_count_mod-th pickup comes out slot_size_mod times as big
    [System.NonSerialized] public bool is_holding, is_lost;
    public GameObject head_down;
    public int pickup_count_mod;
    public float slot_size_mod = 1f;
    // The stowaway menu: its weight icon, kinds, and whether it can be afforded/is unlocked there
    public Texture2D iconWeight;
    public bool plushie, sticker;
    [System.NonSerialized] public bool playerCanAfford, unlocked;
    public string ID { get { return uniqueID; } }

    /// <summary>
    /// Returns false without calling IsStowawayEquipped when no PassengerManager instance exists.
    /// </summary>
    public bool GetEquipped()
    {
        return PassengerManager.instance != null && PassengerManager.instance.IsStowawayEquipped(this);
    }

    // Worn already, or wearing it keeps the crab within the weight it can carry
    public bool GetIfCanAddUp()
    {
        // Example: weight 3 with 5 already carried and a maximum of 8 fits (8 <= 8); with a
        // maximum of 7 it does not, unless the stowaway is already equipped.
        return GetEquipped() || weight + GameDataStorage.stowawayWeightCurrent <= GameDataStorage.stowawayWeightMax;
    }

    public PassengerButton SpawnPassengerButton(Transform panel)
    {
        // Loads the button prefab from Resources on each call, parents the copy under panel, then
        // binds it to this data before returning it.
        PassengerButton b = Object.Instantiate(Resources.Load<PassengerButton>("UI/PassengerButton"), panel);
        b.Initialize(this);
        return b;
    }

    // The mods' values by StowawayModType
    public float[] hitModifiers
    {
        get
        {
            // A fresh array with one slot per StowawayModType value below ___LAST is built on
            // every read, so callers may change it freely. Mods with a negative type are skipped
            // and mods of the same type add up, e.g. two mods of one type worth 0.1 and 0.2 give
            // about 0.3 at that index.
            float[] values = new float[(int)StowawayModType.___LAST];
            foreach (var mod in modList)
                if (mod.stowawayModType >= 0) values[(int)mod.stowawayModType] += mod.modValue;
            return values;
        }
    }

    public override bool isStowaway
    { get => true; }

    

    //------- GET DESCRIPTION FUNCTIONS -------
    public override string GetLocalizedName()
    {
        // The key comes from the lowercased asset name, so renaming the asset changes which
        // localization entry is found.
        return GemLocalization.GetAndReplace(name.ToLower() + "_Name");
    }

    public override string GetLocalizedDesc()
    {
        return GemLocalization.GetAndReplace(name.ToLower() + "_Desc");
    }

    public static string GetStatDisplay(StatBlock.StatType statType, int value, bool includePlusSign = true)
    {
        var iconString = GetStatIconString(statType);
        var typeString = GetStatTypeString(statType);
        var colorString = GetStatColorString(statType);

        string sign = "";
        if (includePlusSign && value > 0) sign = "+";

        // Example: Attack with value 3 yields the red color tag, the attack icon, two spaces,
        // "+3", a space, the localized word and a closing color tag; 0 or a negative value gets no
        // added sign. Stat types without a case give an empty icon, word and color.
        return $"{colorString}{iconString}  {sign}{value} {typeString}</color>";
    }

    public static string GetStatIconString(StatBlock.StatType type)
    {
        switch (type)
        {
            case StatBlock.StatType.Attack:
                // The voffset and size tags draw this glyph at double size and lower it by
                // 0.175em.
                return "<voffset=-.175em><size=200%>\u272a</size></voffset>"; // ✪
            case StatBlock.StatType.Defense:
                return "\u26C2"; // ⛂
            case StatBlock.StatType.Health:
                return "\u2580"; // ▀
            case StatBlock.StatType.Stamina:
                return "\u2584"; // ▄
        }
        return "";
    }

    public static string GetStatTypeString(StatBlock.StatType type)
    {
        switch (type)
        {
            case StatBlock.StatType.Attack:
                return "attack".Localized();
            case StatBlock.StatType.Defense:
                return "defense".Localized();
            case StatBlock.StatType.Health:
                return "health".Localized();
            case StatBlock.StatType.Stamina:
                return "stamina".Localized();
        }
        return "";
    }

    public static string GetStatColorString(StatBlock.StatType type)
    {
        switch (type)
        {
            case StatBlock.StatType.Attack:
                return "<color=#FF2A1DFF>"; //red
            case StatBlock.StatType.Defense:
                return "<color=#11FFE1FF>"; //cyan
            case StatBlock.StatType.Health:
                return "<color=#FFB613FF>"; //gold
            case StatBlock.StatType.Stamina:
                return "<color=#56E61AFF>"; //green
        }
        return "";
    }

    public static StowawayModifiers ParseStowawaysForModifiers(List<StowawayCollectable> activePassengers)
    {
        var bodyModifiers = new StowawayModifiers(0, 0, 0, 0, 0, 0); // body stowaway

        for (var i = 0; i < activePassengers.Count; i++)
        {
            // Only passengers that are also BasicModifierFetcher contribute, and each of their
            // modifier fields is added to the running total, so two entries with healthUpgrade 1
            // give 2. An empty list returns the value built above unchanged.
            if (activePassengers[i] is BasicModifierFetcher)
            {
                BasicModifierFetcher basicModifierFetcher = activePassengers[i] as BasicModifierFetcher;
                var mods = basicModifierFetcher.modifiers;
                bodyModifiers.diveSpeedMultiplier += mods.diveSpeedMultiplier;
                bodyModifiers.healthUpgrade += mods.healthUpgrade;
                bodyModifiers.pogoHeightUpgrade += mods.pogoHeightUpgrade;
                bodyModifiers.sprintSpeedMultiplier += mods.sprintSpeedMultiplier;
                bodyModifiers.umamiUpgrade += mods.umamiUpgrade;
                bodyModifiers.defenseUpgrade += mods.defenseUpgrade;
                bodyModifiers.staminaUpgrade += mods.staminaUpgrade;
                bodyModifiers.gravity += mods.gravity;
            }
        }
        return bodyModifiers;
    }

    //------- GAMEFLOW CHECKS -------
    public bool DoesPassengerHaveMod(StowawayModType type)
    {
        // Returns at the first mod of the given type; an empty modList gives false.
        foreach (var mod in modList)
        {
            if (mod.stowawayModType == type)
                return true;
        }
        return false;
    }


    //------- GATE CHECKS -------
    public bool LevelGateCheck()
    {
        // This local shadows the worksWhileNaked field, which the method neither reads nor
        // changes. The check passes only when every entry's value is at most the player's stat,
        // and a null or empty levelGate passes; e.g. an ATTACK entry of 3 against atk 2 fails.
        bool worksWhileNaked = true;

        if (levelGate != null)
        {
            for (int i = 0; i < levelGate.Length; i++)
            {
                if (levelGate[i].value > PlayerStat(levelGate[i].type))
                {
                    worksWhileNaked = false;
                }
            }
        }

        return worksWhileNaked;
    }

    // The player's level in a gate's stat
    static float PlayerStat(StatBlock.STAT stat)
    {
        // Needs Player.instance to be set; every STAT without its own case reads
        // baseDamageAdditive.
        Player p = Player.instance;
        switch (stat)
        {
            case StatBlock.STAT.ATTACK:
                return p.atk;
            case StatBlock.STAT.DEFENSE:
                return p.def;
            case StatBlock.STAT.HEALTH:
                return p.currentHealthLevel;
            case StatBlock.STAT.DAMAGE_MULTIPLIER:
                return p.stats.damageMultiplier.value;
            default:
                return p.stats.baseDamageAdditive.value;
        }
    }

    /// <summary>
    /// Every gate entry is compared with the same j whatever its stat: entries 2 and 4 fail with j
    /// = 3 and pass with j = 4.
    /// </summary>
    public bool LevelGateCheck(int j)
    {
        bool worksWhileNaked = true;

        if (levelGate != null)
        {
            for (int i = 0; i < levelGate.Length; i++)
            {
                if (levelGate[i].value > j)
                {
                    worksWhileNaked = false;
                }
            }
        }

        return worksWhileNaked;
    }
}
