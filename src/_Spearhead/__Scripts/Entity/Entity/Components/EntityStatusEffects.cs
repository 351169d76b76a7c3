/*
 * Holds every status effect on one entity and drives them each frame. allEffects holds every
 * runtime instance and currentEffects holds the subset whose countsTowardsInventory flag is set.
 * Effects arrive as templates that are instantiated before use, so a shared asset is never ticked
 * or changed. Update first refreshes the boolean flags, then ticks every effect, then refreshes
 * the counts, so a flag set here lags an addition by up to one frame. The component also keeps
 * per-key particle systems and a stealth decoy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Steamworks;
using Unity.Mathematics;
using UnityEngine;

[Serializable]
public class EntityStatusEffects : MonoBehaviour
{
    public Entity entity;

    public List<StatusEffect> allEffects = new List<StatusEffect>();
    /// <summary>
    /// Each entry here is also in allEffects.
    /// </summary>
    public List<StatusEffect> currentEffects = new List<StatusEffect>();

    [ReadOnly] [SerializeField] public int TotalEffectCount;
    [ReadOnly] [SerializeField] public int ActiveEffectCount;

    public bool juggernaut;
    public bool drunkenClaw;
    public bool pocketShell;
    public bool fortified;
    public bool morningBuzz;
    public bool stealth;
    public bool probiotic;
    public bool elusivePrey;
    public bool chumInTheWater;
    public bool chumInTheWaterEating;
    public bool spectralShell;
    public bool anotherChance;

    public Character _stealthDecoyCharacter;

    public Character stealthDecoyCharacter
    {
        get
        {
            return _stealthDecoyCharacter;
        }
    }

    /// <summary>
    /// Maps a caller-chosen key to the particle system currently shown for it.
    /// </summary>
    [NonSerialized] public Dictionary<string, ParticleSystem> statusParticleDictionary = new Dictionary<string, ParticleSystem>();

    [ReadOnly] public bool sludged;

    /// <summary>
    /// Updated only while an exact-type Sludge effect is present; otherwise it keeps its last
    /// value.
    /// </summary>
    public Sludge.SLUDGEDEPTH sludgeDepth { get; set; }

    public void OnDestroy()
    {
        ClearAllStatusEffects();
    }

    public StatBlock.GameStat strength = new StatBlock.GameStat(name: "Strength");
    public StatBlock.GameStat shell = new StatBlock.GameStat(name: "Shell");
    public StatBlock.GameStat englishPatient = new StatBlock.GameStat(name: "English Patient");
    public StatBlock.GameStat deepSleep = new StatBlock.GameStat(name: "Deep Sleep");

    public void Awake()
    {
        if (entity == null)
            entity = GetComponent<Entity>();

        // Each time this component wakes while Steam is initialised, it resets a Steam user stat
        // to 0 and stores the stats.
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("SUCCESS_continuous_play", 0);
            SteamUserStats.StoreStats();
        }
    }

    public void Update()
    {
        UpdateStatusBools();
        UpdateEffects();
        RecalculateEffects();
    }

    public void ClearAllStatusEffects()
    {
        foreach (StatusEffect effect in allEffects)
        {
            effect.OnRemoved(entity);
        }

        allEffects.Clear();
        currentEffects.Clear();
        RecalculateEffects();
        UpdateStatusBools();
    }

    public void UpdateEffects()
    {
        // Iterating over a copy lets an effect remove itself or add others during its update
        // without breaking the loop. Effects removed mid-pass still get ticked this frame.
        List<StatusEffect> oldList = new List<StatusEffect>(allEffects);

        foreach (StatusEffect effect in oldList)
        {
            effect.UpdateEffect(entity);
            effect.UpdateTime(entity);
        }
    }

    /// <summary>
    /// Effects match by label, not by type. A matching stackable effect stacks and gains a new
    /// instance, while a matching non-stackable effect has its timer refreshed and is returned. A
    /// new effect gets its target, OnApplied and event subscriptions, in that order.
    /// </summary>
    public StatusEffect AddStatusEffect(StatusEffect effect)
    {
        //first check existing effects
        foreach (StatusEffect statusEffect in allEffects)
        {
            // Adding an effect labelled Unstackable while one is already present is refused, and
            // null is returned.
            if (statusEffect.label == StatusEffect.Labels.Unstackable && effect.label == statusEffect.label)
            {
                return null;
            }

            //if it is the same ID as another effect
            if (statusEffect.label == effect.label)
            {
                if (statusEffect.stackable)
                {
                    //if its stackable, then stack it
                    statusEffect.Stack(entity);
                    //instantiate a new one to avoid references
                    StatusEffect temp = Instantiate(effect);
                    allEffects.Add(temp);

                    if (temp.countsTowardsInventory)
                    {
                        temp.AssignTime();
                        currentEffects.Add(temp);
                    }

                    //return
                    return temp;
                }
                else
                {
                    //if its not, reset its timer settings
                    statusEffect.floatingTimer = 0;
                    statusEffect.decayEarly = false;
                    statusEffect.AssignTime();
                    statusEffect.OnTimeReset(entity);
                    return statusEffect;
                }
            }
        }

        //create new object for runtime logic
        StatusEffect e = Instantiate(effect);
        allEffects.Add(e);

        if (e.countsTowardsInventory)
        {
            e.AssignTime();
            currentEffects.Add(e);
        }

        e.target = entity;
        e.OnApplied(entity);
        e.SubscribeToEvents();

        return e;
    }

    //An affliction dealt by a hit becomes its status effect, lasting as long as the affliction is strong
    public StatusEffect AddEffect(HitEvent.AFFLICTIONTYPE type, float amount)
    {
        // Any affliction type not listed maps to null, and no effect is added.
        Type effectType = type switch
        {
            HitEvent.AFFLICTIONTYPE.FEAR => typeof(FearEffect),
            HitEvent.AFFLICTIONTYPE.GUNK => typeof(GunkEffect),
            HitEvent.AFFLICTIONTYPE.HYPNOSIS => typeof(HypnosisEffect),
            HitEvent.AFFLICTIONTYPE.SCOUR => typeof(ScourEffect),
            HitEvent.AFFLICTIONTYPE.BLEACH => typeof(BleachEffect),
            _ => null
        };

        if (effectType == null)
            return null;

        StatusEffect template = (StatusEffect)ScriptableObject.CreateInstance(effectType);
        template.totalDecayTime = amount;
        template.decayOverTime = true;
        StatusEffect added = AddStatusEffect(template);
        // AddStatusEffect stores either an instantiated copy or an existing effect, never this
        // template, so the template can be destroyed straight away.
        Destroy(template);
        return added;
    }

    /// <summary>
    /// Builds one line for each inventory effect: its name, then s and the seconds left, then f and
    /// the frames left, then inf when the effect is not finite.
    /// </summary>
    public string PrintEffects()
    {
        if (currentEffects.Count == 0)
        {
            return "Effect List Empty";
        }

        string final = "";

        foreach (StatusEffect effect in currentEffects)
        {
            final += effect.name + " : " + "s" + effect.secondsTillDecay + "f" + effect.frameTillDecay + (effect.finite ? " " : " inf") + "\n";
        }

        return final;
    }

    public void RemoveStatusEffect(StatusEffect effect)
    {
        // An effect that is not present is ignored without a warning.
        if (allEffects.Contains(effect))
        {
            StatusEffect effectToRemove = allEffects[allEffects.IndexOf(effect)];
            allEffects.RemoveAt(allEffects.IndexOf(effect));

            // Unsubscribing happens before OnRemoved, so no handler fires while the effect is
            // being torn down.
            effectToRemove.UnsubscribeFromEvents();
            effectToRemove.OnRemoved(entity);
            if (currentEffects.Contains(effectToRemove))
            {
                currentEffects.RemoveAt(currentEffects.IndexOf(effectToRemove));
            }

            // This matches only an effect whose runtime type is exactly StatusEffect, not a
            // subclass.
            StatusEffect statusEffect = GetFirstEffectOfType(typeof(StatusEffect));

            if (statusEffect != null)
            {
                statusEffect.OnTimeReset(entity);
            }
        }
    }

    //Takes one stack off a stacked effect; the last stack removes it
    public void StatusEffectUnstack(StatusEffect effect)
    {
        // Only count-style stacks above one drop a stack; anything else is removed whole.
        if (effect.stacksAsCount && effect.displayCount > 1)
        {
            effect.displayCount--;
            effect.Unstack(entity);
        }
        else
            RemoveStatusEffect(effect);
    }

    /// <summary>
    /// Replacing a key destroys the old particle system's GameObject, unless that old value is
    /// already null.
    /// </summary>
    public void AddParticle(string key, ParticleSystem value)
    {
        foreach (var pair in statusParticleDictionary)
        {
            if (pair.Key == key)
            {
                if (pair.Value != null)
                {
                    Destroy(pair.Value.gameObject);

                    statusParticleDictionary[key] = value;

                    // Returning right after the write means the enumerator never advances after
                    // the dictionary has changed.
                    return;
                }
            }
        }

        statusParticleDictionary[key] = value;
    }

    public void RemoveParticle(string key)
    {
        if (statusParticleDictionary.TryGetValue(key, out var particleEffect))
        {
            statusParticleDictionary.Remove(key);

            if (particleEffect != null)
            {
                Destroy(particleEffect.gameObject);
            }
        }
        else
        {
            // A missing key only produces a warning.
            Debug.LogWarning($"{key} particle was attempted to be removed but does not exist - Status Effect Component");
        }
    }

    public void RecalculateEffects()
    {
        TotalEffectCount = allEffects.Count;
        ActiveEffectCount = currentEffects.Count;
    }

    /// <summary>
    /// Each flag mirrors whether an effect of that exact type is present, so subclasses do not set
    /// them.
    /// </summary>
    public void UpdateStatusBools()
    {
        juggernaut = HasEffectOfType(typeof(Juggernaut));
        drunkenClaw = HasEffectOfType(typeof(DrunkenClaw));
        pocketShell = HasEffectOfType(typeof(PocketShell));
        fortified = HasEffectOfType(typeof(Fortify));
        morningBuzz = HasEffectOfType(typeof(MorningBuzz));
        stealth = HasEffectOfType(typeof(StealthEffect));
        probiotic = HasEffectOfType(typeof(Probiotic));
        elusivePrey = HasEffectOfType(typeof(ElusivePrey));
        chumInTheWater = HasEffectOfType(typeof(ChumInTheWater));
        spectralShell = HasEffectOfType(typeof(SpectralShell));
        anotherChance = HasEffectOfType(typeof(AnotherChance));

        // Short-circuiting ensures the ChumInTheWater lookup runs only when one exists, so it
        // cannot return null here.
        chumInTheWaterEating = chumInTheWater && GetFirstEffectOfType(typeof(ChumInTheWater)).displayCount >= 1;

        sludged = HasEffectOfType(typeof(GunkEffect)) || HasEffectOfType(typeof(ScourEffect));

        // GunkEffect derives from Sludge but is not an exact match, so only plain Sludge sets the
        // depth.
        if (HasEffectOfType(typeof(Sludge)))
        {
            sludgeDepth = ((Sludge)GetFirstEffectOfType(typeof(Sludge))).depth;
        }
    }

    /// <summary>
    /// The type must match exactly, so asking for a base type finds no subclass instances. The same
    /// rule holds for the two lookups below.
    /// </summary>
    public StatusEffect GetFirstEffectOfType(Type type)
    {
        foreach (StatusEffect effect in allEffects)
        {
            if (effect.GetType() == type)
            {
                return effect;
            }
        }

        return null;
    }

    public List<StatusEffect> GetAllEffectsOfType(Type type)
    {
        List<StatusEffect> list = new List<StatusEffect>();

        foreach (StatusEffect effect in allEffects)
        {
            if (effect.GetType() == type)
            {
                list.Add(effect);
            }
        }

        return list;
    }

    public bool HasEffectOfType(Type type)
    {
        foreach (StatusEffect effect in allEffects)
        {
            if (effect.GetType() == type)
            {
                return true;
            }
        }

        return false;
    }

    public void PlaceDecoy(Vector3 position)
    {
        // The decoy spawns at this component's own position, is named Decoy, is marked infallible
        // to danger and is added to the camera's target group with weight 0.3 and radius 1.5.
        _stealthDecoyCharacter = Instantiate(AssetListCollection.instance.wackableDecoyPrefab, transform.position, quaternion.identity).GetComponent<Character>();
        _stealthDecoyCharacter.visuals = transform;
        _stealthDecoyCharacter.gameObject.name = "Decoy";
        _stealthDecoyCharacter.SetInfallible("danger");

        CameraController.instance.targetGroup.AddMember(_stealthDecoyCharacter.transform, 0.3f, 1.5f);
    }

    public void DestroyDecoy()
    {
        // The decoy reference stays set after the destroy; Unity's null check then reports it as
        // null.
        if (transform == null) { return; }

        if (_stealthDecoyCharacter != null)
        {
            Destroy(_stealthDecoyCharacter.gameObject);
        }
    }
}
