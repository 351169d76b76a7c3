/*
 * Describes one hit from a source entity on a target. It carries the values from which its final
 * damage, poise damage, knockback and hit pause are worked out. The main constructor copies
 * settings from the hitbox, then applies bonuses for weak point, parryable and crushing hitboxes
 * through ProcessCreationEvents. ProcessMultipliers then folds team and source stats into
 * damageMultiplier. The damage and GetPoiseDamage getters compute results from the current fields
 * each time they are read, so later changes to the fields still affect the outcome. Invalidate
 * clears hitValid.
 */
using System;
using System.Reflection;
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
    public enum DamageContext { GENERAL, PARRY }
    public enum HITTYPE {
        HITTER,
        SHELL,
        PUSH,
        HEAVYPUSH,
        UPPERCUT,
        UPWARDS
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
    public float knockbackScale = 1f;
    public float knockbackLength = 0.2f;
    public float knockbackY;
    public Vector3 knockbackDirection;
    public Vector3 knockbackFromPosition;
    public float poiseDamage;
    public float pauseTime;
    public float guardAmount;
    public float sparkAmount;
    public float stickAmount;
    public bool ignoreInvincibilityFrames;
    public bool invincibilityEvent;
    public bool blocked;
    public bool counterBack;
    public bool deathblocked;
    public bool freezePlayer;
    public bool cannotPoiseBreak;
    public bool newAggro; //Only wakes the victim up to a fight: no damage
    public bool requireFDirectionCheck = true;
    public float impactZoom;
    public HITTYPE hitType;
    public static readonly HITWEIGHT hitWeightClear = HITWEIGHT.NONE;
    public bool isCounterBack { get { return counterBack; } }
    public string hitSFX;

    /// <summary>
    /// Returns false when cannotPoiseBreak is set and null otherwise; it never returns true, so it
    /// can block a poise break but cannot force one.
    /// </summary>
    public bool? poiseBreakOverride()
    {
        return cannotPoiseBreak ? false : null;
    }

    #endregion

    /// <summary>
    /// Records the creation time and frame, and starts every event as valid; the chained
    /// constructors rely on this through this().
    /// </summary>
    public HitEvent() {
        timeCreated = Time.time;
        frameCreated = Time.frameCount;
        hitValid = true;
    }

    /// <summary>
    /// A null hitbox copies no settings and skips ProcessCreationEvents, which reads hitbox without
    /// a null check. pauseTime is zero when the hitbox skips hit pause or there is no source, and
    /// otherwise takes the source's hitStop.
    /// </summary>
    public HitEvent(Entity source, Entity target, StaticHitbox hitbox) : this() {
        this.source = source;
        this.target = target;
        this.hitbox = hitbox;
        if (hitbox != null) {
            damageType = hitbox.damageType;
            hitWeight = hitbox.hitWeightData;
            hitboxTag = hitbox.hitboxTag;
            afflictionType = hitbox.afflictionType;
            afflictionDamage = hitbox.afflictionDamage;
            pauseTime = hitbox.skipHitPause || source == null ? 0f : source.hitStop;
            ProcessCreationEvents();
        }
    }

    /// <summary>
    /// The source is the entity the hitbox belongs to, and there is no target yet.
    /// </summary>
    public HitEvent(StaticHitbox hitbox) : this(hitbox != null ? hitbox.entity : null, null, hitbox) { }

    /// <summary>
    /// Makes a shallow copy through reflection. Auto-property backing fields are private instance
    /// fields, so they are copied as well, and Entity and hitbox references end up shared with the
    /// original. This constructor does not chain to this(), so timeCreated, frameCreated and
    /// hitValid keep the original's values.
    /// </summary>
    public HitEvent(HitEvent other) {
        foreach (FieldInfo f in typeof(HitEvent).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            f.SetValue(this, f.GetValue(other));
    }

    /// <summary>
    /// Builds a hit with no source or hitbox, so no hitbox settings or creation bonuses apply. The
    /// damage assignment stores baseDamage.
    /// </summary>
    public HitEvent(Entity target, Vector3 contactPoint, Vector3 knockback, float damage) : this(null, target, null) {
        this.contactPoint = contactPoint;
        this.knockback = knockback;
        this.damage = damage;
    }

    /// <summary>
    /// Knockback here is a scale that pushes away from sourcePosition rather than a vector. A PARRY
    /// context gives DAMAGETYPE.PARRY, and every other context gives MELEE.
    /// </summary>
    public HitEvent(Vector3 sourcePosition, float damage, float knockback, DamageContext context, Entity source) : this(source, null, null) {
        knockbackFromPosition = sourcePosition;
        this.damage = damage;
        knockbackScale = knockback;
        damageType = context == DamageContext.PARRY ? DAMAGETYPE.PARRY : DAMAGETYPE.MELEE;
    }


    #region METHODS
    /// <summary>
    /// Uses the source transform first, then the hitbox transform. If neither exists, found is
    /// false and contactPoint is returned in its place.
    /// </summary>
    public Vector3 GetSourcePosition(out bool found) {
        Transform t = source != null ? source.transform : hitbox != null ? hitbox.transform : null;
        found = t != null;
        return found ? t.position : contactPoint;
    }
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
    /// <summary>
    /// Bonuses stack when flags combine. A crushing weak point adds 75 to extraPoise and 3.0 to
    /// statDamageMultiplierMod. statDamageMultiplierMod only reaches damage through
    /// ProcessMultipliers, and only for player-team sources. Each call adds again, and the method
    /// needs a non-null hitbox.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessCreationEvents() {
        if (hitbox.weakPoint) {
            extraPoise += 50f;
            statDamageMultiplierMod += 2.5f;
        }

        if (hitbox.parryable) {
            _dm += 75f;
        }

        if (hitbox.isCrushing) {
            statDamageMultiplierMod += 0.5f;
            extraPoise += 25f;
        }
    }
    
    /// <summary>
    /// Every step adds to the accumulated fields, so each further call stacks the bonuses again. A
    /// Player source needs a non-null hitbox, because hitbox.visual is read without a check.
    /// </summary>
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

            if (source is Player playerInfo) {
                if (hitbox.visual == StaticHitbox.VISUAL.METER) {
                    // Umami is scaled by 0.1, clamped to the range 0 to 1, then scaled by 0.25.
                    // With umami 4 this adds 0.4 × 0.25 = 0.1, and any umami of 10 or more adds
                    // the maximum of 0.25.
                    damageMultiplier += Mathf.Clamp(playerInfo.umami * 0.1f, 0f, 1f) * 0.25f;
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
        // Any value that is not listed ranks 0, the same as NONE.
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
    public bool isWeakPoint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return hitbox != null && hitbox.weakPoint;
        }
    }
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

    /// <summary>
    /// The getter and setter do not round-trip: reading the value back after setting it returns the
    /// derived total, not the stored base.
    /// </summary>
    public float damage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // For example, baseDamage 10, baseDamageAdditive 2, damageMultiplier 0.5 and
            // _extraDamage 3 give (10 + 2) × 1.5 + 3 = 21. A damageCap of 15 would lower that to
            // 15. The multiplier is added to 1, so a damageMultiplier of 0 leaves the base
            // unchanged.
            float d = (baseDamage + baseDamageAdditive) * (1f + damageMultiplier) + _extraDamage;
            return damageCap > 0f ? Mathf.Min(d, damageCap) : d;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            baseDamage = value;
        }
    }

    /// <summary>
    /// Combines the creation frame with the source and target names, for example "120_A_" for frame
    /// 120 with a source named A and no target. Two events from the same pair of entities in the
    /// same frame share an ID.
    /// </summary>
    public string hitEventID
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return frameCreated + "_" + (source ? source.name : "") + "_" + (target ? target.name : "");
        }
    }

    public bool parryable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return hitbox != null && hitbox.parryable;
        }
    }

    public bool crushing
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return hitbox != null && hitbox.isCrushing;
        }
    }

    /// <summary>
    /// This is only currently used for the shell defender upgrade, but is useful for knowing if the source of the damage is a shell (and not
    /// a coral, as an example). Only set this if you are very sure the thing damaging the enemies is the player, or an aggorb of some kind.
    /// </summary>
    public int bonusShellDamage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return hitbox != null ? hitbox.bonusShellDamage : 0;
        }
    }

    /// <summary>
    /// Whether or not this was created by the player OR a player-allied entity (aggorbs, shell defenders, etc....)
    /// </summary>
    public bool createdByPlayer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return source != null && source.team == Entity.TEAM.Player;
        }
    }

    /// <summary>
    /// Has an effect only when the source is a Player; any other source does nothing.
    /// </summary>
    public void LockOn(bool active) { if (source is Player p) p.SetLockOnActive(active, false); }

    public bool blockedByShield
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return blocked;
        }
    }

    /// <summary>
    /// A positive poiseDamageOverride replaces the formula completely. Otherwise, for example,
    /// poiseDamage 20 and extraPoise 50 with poiseMulti 0 give 70, because a multiplier of zero or
    /// less counts as 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetPoiseDamage()
    {
        if (poiseDamageOverride > 0)
            return poiseDamageOverride;
        return (poiseDamage + extraPoise) * (poiseMulti > 0f ? poiseMulti : 1f);
    }
    #endregion
}
