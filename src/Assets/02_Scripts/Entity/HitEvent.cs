using System;
using System.Runtime.CompilerServices;
using UnityEngine;


[System.Serializable]
public class HitEvent {
    #region SETTINGS
    public enum DAMAGETYPE {
        MELEE,
        PARRY,
        TRUE,
        UMAMI,
        RANGED,
        DETECTION,
        NONE
    }
    public enum AFFLICTIONTYPE {
        NONE,
        FEAR,
        GUNK,
        VENOM,
        HYPNOSIS,
        SCOUR,
        BLEACH,
        POISON,
        SPARK,
        STICK
    }
    #endregion


    #region VALUES
    [SerializeField] public float timeCreated;
    [SerializeField] public int frameCreated;
    [SerializeField] public bool _hitValid;
    public bool hitValid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public Vector3 _knockback;
    public Vector3 knockback { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public Vector3 _contactPoint;
    public Vector3 contactPoint { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public Entity _target;
    public Entity target { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public Entity _source;
    public Entity source { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public int poiseDamageOverride;
    [SerializeField] public HITWEIGHT _hitWeight;
    public HITWEIGHT hitWeight { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public DAMAGETYPE _damageType;
    public DAMAGETYPE damageType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public Hurtbox _hurtbox;
    public Hurtbox hurtbox { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public StaticHitbox _hitbox;
    public StaticHitbox hitbox { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public AFFLICTIONTYPE _afflictionType;
    public AFFLICTIONTYPE afflictionType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public float _afflictionDamage;
    public float afflictionDamage { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public float afflictionMulti;
    [SerializeField] public float _dm;
    [SerializeField] public float statDamageMultiplierMod;
    public float stowawayDamageMultiplierMod { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [SerializeField] public float damageMultiplier;
    [SerializeField] public float baseDamageAdditive;
    [SerializeField] public float extraPoise;
    [SerializeField] public float poiseMulti;
    [SerializeField] public HitboxTag hitboxTag;
    [SerializeField] public float damageCap;
    [SerializeField] public float _extraDamage;
    #endregion


    #region METHODS
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Invalidate() {
        hitValid = false;
    }
    #endregion


    #region DEBUG
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string DebugHitEvent(HitEvent e) {
        string str = "HitEvent";

        return str;
    }

    #endregion


    #region MOD METHODS
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessCreationEvents() {
        if (hitbox.weakPoint) {
            extraPoise += 50f;
            statDamageMultiplierMod += 2.5f;
        }

        if (hitbox.parryable) {
            _dm += 75f;
        }

        if (hitbox.crushing) {
            statDamageMultiplierMod += 0.5f;
            extraPoise += 25f;
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessMultipliers() {
        statDamageMultiplierMod += stowawayDamageMultiplierMod;

        if (createdByPlayer) {
            damageMultiplier += statDamageMultiplierMod;
        }

        if (source) //Stats are only guaranteed for the source.
        {
            damageMultiplier += source.stats.damageMultiplier.value;
            baseDamageAdditive += source.stats.baseDamageAdditive.value;

            if (source is PlayerEntity playerInfo) {
                if (hitbox.visual == StaticHitbox.VISUAL.METER) {
                    damageMultiplier += Mathf.Clamp(hitboxTag.meterCharge * 0.1f, 0f, 1f) * 0.25f;
                }
            }
        }
    }
    #endregion

    #region WEAKPOINT ACCESSIBLES
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetRelativeHitWeight()
    {
        return GetRelativeHitWeight(hitWeight);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetRelativeHitWeight(HITWEIGHT weight)
    {
        return weight switch
        {
            HITWEIGHT.NONE => 0,
            HITWEIGHT.LIGHT => 1,
            HITWEIGHT.MEDIUM => 2,
            HITWEIGHT.HEAVY => 3,
            _ => 0
        };
    }
    #endregion
    
    
    #region Player Accessibles
    public bool isWeakPoint { [MethodImpl(MethodImplOptions.NoInlining)] get => hitbox.weakPoint; }
    /// <summary>
    /// Caps the potential damage of the current Hitevent, useful for stopping high damage swings from damaging the screenshake too much.
    /// </summary>
    /// <param name="damage">The maximum damage this hitevent should be able to do. The final damage of the hitevent WILL BE AT MOST the damage defined by you here.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetDamageCap(float damage) => damageCap = damage;
    /// <summary>
    /// This is used to directly set or modify the base damage of the event. Should ONLY be used when trying to make the damagegold bonus more noticable and intuitive.
    /// </summary>
    public float baseDamage { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    public float damage { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public string hitEventID { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public bool parryable { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public bool crushing { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    /// <summary>
    /// This is only currently used for the shell defender upgrade, but is useful for knowing if the source of the damage is a shell (and not
    /// a coral, as an example). Only set this if you are very sure the thing damaging the enemies is the player, or an aggorb of some kind.
    /// </summary>
    public int bonusShellDamage { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    /// <summary>
    /// Whether or not this was created by the player OR a player-allied entity (aggorbs, shell defenders, etc....)
    /// </summary>
    public bool createdByPlayer { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public bool blockedByShield { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetPoiseDamage()
    {
        return 0;
    }
    #endregion
}
