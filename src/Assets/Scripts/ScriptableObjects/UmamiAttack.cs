/*
 * Data asset describing one equippable attack. The inspector shows its fields in three boxes: UI
 * info (localized name and description, icon, icon material, color), gameplay values, and a store
 * purchase cost.
 */
using UnityEngine;
using NaughtyAttributes;

[CreateAssetMenu(menuName = "Game Data/Equippables/Umami Attack")]
public class UmamiAttack : ScriptableObject
{
    [BoxGroup("UI Info"), Localized]
    public string displayName;
    [BoxGroup("UI Info"), Localized]
    public string description;
    [BoxGroup("UI Info")]
    public Sprite icon;
    [BoxGroup("UI Info")]
    public Material iconMaterial;
    [BoxGroup("UI Info")]
    public Color color;

    [BoxGroup("Gameplay")]
    public string triggerName;

    [BoxGroup("Gameplay")]
    public int umamiCost;
    [BoxGroup("Gameplay")]
    public int amount;
    [BoxGroup("Gameplay")]
    public bool isSpectral;

    /// <summary>
    /// These two values use enum types nested inside TechHolder and TutorialCollection.
    /// </summary>
    [BoxGroup("Gameplay")]
    public TechHolder.ShellTech shellTech;

    [BoxGroup("Gameplay")]
    public TutorialCollection.Tutorials tutorial;

    [BoxGroup("Store Info")] public int adaptationPurchaseCost;
}
