/*
 * A data asset for one kind of shell: display text, weight, health, defense, grade, material, roll
 * setup, sounds, stowaways, extra stats and the collectable that represents it in the inventory.
 * Shell reads these values through SHELLSTATS. The text helpers build localized names and
 * descriptions from keys derived from the asset name or an enum value.
 */
using System;
using FMODUnity;
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Game Data/Shell Stats")]
public partial class ShellStats : ScriptableObject
{
    [Localized] public string displayName;
    [Localized] public string description;
    [SerializeField] public WEIGHT weight;
    public float startingHealth;
    /// <summary>
    /// Limited to grades 0 through gradeCount minus one.
    /// </summary>
    [Range(0, SevenWonders.gradeCount - 1)] public int grade;
    public ShellClass.DefaultShellVariables.itemTypes itemType;

    [BoxGroup("Damage Resist")] public int defStat;
    public Vector3 initialRollRotation;
    public Vector3 initialRollPosition;
    public UmamiAttack umamiAbility;
    public SHELLMATERIAL shellMaterial;
    public bool canRoll;
    public bool slippery;
    public bool lookWhileBlockingFocused;
    public StowawayCollectable[] shellStowaways;
    public StatBlock.GameStat[] additionalStats; 
    [SerializeField] public ShellSounds Sounds; //Audio for artist / designer usage
    
    /// <summary>
    /// FormerlySerializedAs keeps data that was saved under the field name inventoryShell.
    /// </summary>
    [FormerlySerializedAs("inventoryShell")] public ShellCollectable shellCollectable;
    public float squished;
    [BoxGroup("Icon Options")] public Vector3 iconPosition;
    [BoxGroup("Icon Options")] public Vector3 iconEulerAngles;
    [BoxGroup("Icon Options")] public float iconLocalScale;
    [BoxGroup("UI")] public bool hideDescriptionInStatusMenu;

    /// <summary>
    /// The key is the asset name plus _Name, with displayName passed alongside it.
    /// </summary>
    public string localizedDisplayName => Localization.GetLocalizedString(name + "_Name", displayName);
    public string localizedDescription => Localization.GetLocalizedString(name + "_Description", description);

    public string GetFullDescription()
    {
        var sb = new StringBuilder(localizedDescription);

        Dictionary<ShellModCategory, List<string>> catToItems = new Dictionary<ShellModCategory, List<string>>();

        foreach(var kvp in catToItems)
        {
            ADNext(sb, GetShellModCategoryName(kvp.Key));
            ADNext(sb, string.Join(", ", kvp.Value));
        }

        return sb.ToString();
    }

    public enum ShellModCategory { None }

    public static string GetShellModCategoryName(ShellModCategory category)
    {
        // The key is SHELLMOD_CATEGORY_ plus the enum name, with the enum name passed alongside
        // it.
        return Localization.GetLocalizedString("SHELLMOD_CATEGORY_" + category, category.ToString());
    }

    static void ADNext(StringBuilder sb, string line)
    {
        // A line break goes only before entries after the first, so the text never starts with an
        // empty line.
        if (sb.Length > 0) sb.AppendLine();
        sb.Append(line);
    }

    public ShellSounds sounds => Sounds;

    public bool CanBeHammer()
    {
        ShellCollectable collectable = shellCollectable;

        // True with no collectable, with no custom action, or when the custom action is
        // EquipHammer; any other custom action rules the shell out as a hammer.
        return collectable == null ||
            collectable.customAction == null ||
            collectable.customAction is Collectable.EquipHammer;
    }

    [Serializable]
    public class ShellModData
    {
        public SHELLMODTYPE modType;
        public float floatValue;
    }

    public enum KNOCKBACKRESIST { None, Low, Medium, High};
    public float GetKnockbackResist()
    {
        return 0;
    }

    public enum WEIGHT { Light, Medium, Heavy }

    public enum SHELLMATERIAL
    {
        Default,
        Metallic,
        Glass,
        Ceramic,
        Rubber,
    }

    public static string GetShellModName(SHELLMODTYPE type)
    {
        string key = "SHELLMOD_NAME_" + type;

        // The same string serves as both key and second argument, for example SHELLMOD_NAME_
        // followed by the enum name.
        return Localization.GetLocalizedString(key, key);
    }
}
