/*
 * A single settings asset that gathers the tuning values for status effects, and the inspector
 * shows each group in its own Foldout. The values are durations, multipliers, damage and heal
 * amounts, particle prefabs, materials and animation curves. Fields with initializers give a new
 * asset its starting values. The others start at zero or null until set in the inspector.
 */
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Settings Files/Status Effect Stats")]
public class StatusEffectStats : ScriptableObject
{
    #region Sludge
    /// <summary>
    /// Light and heavy sludge each have a jump and a speed multiplier, and there is also a roll
    /// drag; none has a default, so all start at 0.
    /// </summary>
    [Foldout("Sludge")]
    public float lightSludgeJumpMultiplier;
    [Foldout("Sludge")]
    public float lightSludgeSpeedMultiplier;
    [Foldout("Sludge")]
    public float heavySludgeJumpMultiplier;
    [Foldout("Sludge")]
    public float heavySludgeSpeedMultiplier;
    [Foldout("Sludge")]
    public float sludgeRollDrag;
    /// <summary>
    /// Gunk defaults: a status time of 1.0 at 3.0 damage per second comes to 3.0 damage over one
    /// full duration, and speed and jump multipliers start at 0.5.
    /// </summary>
    [Foldout("Sludge")]
    public float gunkStatusTime = 1.0f;
    [Foldout("Sludge")]
    public float gunkSpeedMultiplier = 0.5f;
    [Foldout("Sludge")]
    public float gunkJumpMultiplier = 0.5f;
    [Foldout("Sludge")]
    public float gunkDamagePerSecond = 3.0f;
    #endregion
    #region Venom
    /// <summary>
    /// Venom defaults to 0.5 damage and a 0.02 umami reduction.
    /// </summary>
    [Foldout("Venom")]
    public float venomDamage = 0.5f;
    [Foldout("Venom")]
    public float venomUmamiReduction = 0.02f;
    #endregion
    #region Scour
    /// <summary>
    /// Scour uses the same 1.0 time and 3.0 damage per second defaults as gunk.
    /// </summary>
    [Foldout("Scour")]
    public float scourStatusTime = 1.0f;
    [Foldout("Scour")]
    public float scourDamagePerSecond = 3.0f;
    #endregion
    #region Bleach
    [Foldout("Bleach")]
    public float bleachStatusTime = 1.0f;
    #endregion
    #region Juggernaut
    /// <summary>
    /// Juggernaut and fortify both default to 3.
    /// </summary>
    [Foldout("Juggernaut")]
    public float juggernautStatusTime = 3;
    [Foldout("Juggernaut")]
    public GameObject juggernautParticlePrefab;
    #endregion
    #region Fortify
    [Foldout("Fortify")]
    public float fortifyTime = 3;
    [Foldout("Fortify")]
    public GameObject fortifyParticlePrefab;
    #endregion
    #region RoyalWaveVulnerable
    /// <summary>
    /// Vulnerable defaults far outlast the other effects at 300; a multiplier of 1.2 turns a
    /// 10-damage hit into 12.
    /// </summary>
    [Foldout("RoyalWaveVulnerable")]
    public float vulnerableTime = 300;
    [Foldout("RoyalWaveVulnerable")]
    public float vulnerableDamageMultiplier = 1.2f;
    [Foldout("RoyalWaveVulnerable")]
    public Material vulnerableMaterial;
    [Foldout("RoyalWaveVulnerable")]
    public Material vulnerableMaterialFirth;
    #endregion
    #region Drunken Claw
    /// <summary>
    /// Drunken claw defaults to a 0.3 damage boost for a status time of 3.
    /// </summary>
    [Foldout("Drunken Claw")]
    public float drunkenClawDamageBoost = 0.3f;
    [Foldout("Drunken Claw")]
    public float drunkenClawStatusTime = 3f;
    [Foldout("Drunken Claw")]
    public GameObject drunkenClawParticlePrefab;
    #endregion
    #region Probiotic
    [Foldout("Probiotic")]
    public GameObject probioticParticlePrefab;
    [Foldout("Probiotic")]
    public float probioticHealAmount;
    [Foldout("Probiotic")]
    public float probioticHealTime;
    #endregion
    #region Morning Buzz (shell meta)
    [Foldout("Morning Buzz")]
    public float morningBuzzStatusTime;
    [Foldout("Morning Buzz")]
    public float morningBuzzAttackSpeedBuff;
    [Foldout("Morning Buzz")]
    public GameObject morningBuzzParticlePrefab;
    #endregion
    #region Stealth/animation stuff
    /// <summary>
    /// Regions exist only in the source file, and the inspector groups by Foldout name. So Stealth,
    /// Freeze, Elusive Prey, Spectral Shell and CycleOfDecay each show as a separate foldout.
    /// </summary>
    [Foldout("Stealth")]
    public GameObject smokescreenParticlePrefab;
    [Foldout("Stealth")]
    public float smokescreenDuration;
    /// <summary>
    /// Three default entries, so any index read from this array must stay within 0 to 2 unless the
    /// asset adds more.
    /// </summary>
    [Foldout("Freeze")]
    public float[] freezeStatusWeightDependentTime = { 1, 1.5f, 2.5f };
    [Foldout("Freeze")]
    public GameObject freezeParticlePrefab;
    [Foldout("Elusive Prey")]
    public float elusivePreyDuration;
    [Foldout("Elusive Prey")]
    public GameObject elusivePreyParticlePrefab;
    [Foldout("Spectral Shell")]
    public GameObject spectralShellParticlePrefab;
    /// <summary>
    /// Refers to an UmamiAttack asset defined elsewhere.
    /// </summary>
    [Foldout("Spectral Shell")]
    public UmamiAttack spectralShellAttack;
    [Foldout("CycleOfDecay")]
    public GameObject cycleOfDecayParticle;
    [Foldout("CycleOfDecay")]
    public float cycleOfDecayChargeTime;
    [Foldout("CycleOfDecay")]
    public float cycleOfDecayDuration;
    [Foldout("CycleOfDecay")]
    public float cycleOfDecayUmamiIncrease;
    #endregion
    #region Aggravation
    [Foldout("Aggravation")]
    public float aggravationDamageBuff;
    [Foldout("Aggravation")]
    public float aggravationTime;
    #endregion

    #region Chum In The Water
    [Foldout("Chum In The Water")]
    public GameObject chumHealingBuffParticlePrefab;
    [Foldout("Chum In The Water")]
    public float chumDamageBuffDuration;
    [Foldout("Chum In The Water")]
    public float chumHealAmount;
    [Foldout("Chum In The Water")]
    public float chumInteractionLifetime;
    [Foldout("Chum In The Water")]
    public GameObject chumInteractPrefab;
    [Foldout("Chum In The Water")]
    public float chumDamageBuff;
    #endregion
    #region Kintsugi
    [Foldout("Kintsugi")]
    public AnimationCurve kintsugiStepCurve;
    [Foldout("Kintsugi")]
    public AnimationCurve kintsugiShardScaleCurve;
    [Foldout("Kintsugi")]
    public AnimationCurve kintsugiExplodeCurve;
    #endregion
}
