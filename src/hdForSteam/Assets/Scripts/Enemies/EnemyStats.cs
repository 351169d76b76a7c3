/*
 * A ScriptableObject asset, made from the Game Data/Enemy Stats menu, that groups one enemy type's
 * tuning. It covers aggro and hearing, movement, health and poise, fishing, drops, camera, death
 * handling, nested behavior, sound and visual settings, and materials. Most fields are read
 * directly. The poise and knockback getters return an override only when its flag is set, and
 * otherwise fall back to GameManager values or 1. CopyFromEnemy fills most top-level fields from
 * an existing Enemy and renames the asset after it.
 */
using NaughtyAttributes;
using UnityEngine;


[CreateAssetMenu(menuName = "Game Data/Enemy Stats")]
public class EnemyStats : ScriptableObject
{


    [BoxGroup("Aggro")]
    public bool alwaysAggro;
    [BoxGroup("Aggro")]
    public bool constantAggroRadius;
    [BoxGroup("Aggro")]
    public float aggroRadius;
    [BoxGroup("Aggro")]
    public float verticalAggroDistance;
    /// <summary>
    /// This field and the hearing and response settings below are hidden in the inspector while
    /// constantAggroRadius is set; their stored values remain.
    /// </summary>
    [BoxGroup("Aggro")]
    [HideIf("constantAggroRadius")]
    public float visualAggroAngle;



    [BoxGroup("Aggro")]
    [HideIf("constantAggroRadius")]
    public float hearingMultiplier;
    [BoxGroup("Aggro")]
    [HideIf("constantAggroRadius")]
    public AudioAggroEvent.Volume aggroVolume;


    [BoxGroup("Aggro")]
    [HideIf("constantAggroRadius")]
    public bool respondToEnemyShout;
    [BoxGroup("Aggro")]
    [HideIf("constantAggroRadius")]
    public bool respondToEnemyAlert;
    [BoxGroup("Aggro")]
    [HideIf("constantAggroRadius")]
    public bool superHearing;

    /// <summary>
    /// At most one of these four is nonzero: the one matching aggroVolume, which equals aggroRadius
    /// times hearingMultiplier. For example, radius 10, multiplier 1.5 and MediumQuiet give 15 here
    /// for MediumQuiet and 0 for the other three. They only have getters and are shown read-only
    /// through ShowNativeProperty.
    /// </summary>
    [ShowNativeProperty]
    [SerializeField]
    public float hearingDistanceQuiet { get { if (aggroVolume == AudioAggroEvent.Volume.Quiet) return aggroRadius * hearingMultiplier; else return 0; } }
    [ShowNativeProperty]
    [SerializeField]
    public float hearingDistanceMediumQuiet { get { if (aggroVolume == AudioAggroEvent.Volume.MediumQuiet) return aggroRadius * hearingMultiplier; else return 0; } }
    [ShowNativeProperty]
    [SerializeField]
    public float hearingDistanceMediumLoud { get { if (aggroVolume == AudioAggroEvent.Volume.MediumLoud) return aggroRadius * hearingMultiplier; else return 0; } }
    [ShowNativeProperty]
    [SerializeField]
    public float hearingDistanceLoud { get { if (aggroVolume == AudioAggroEvent.Volume.Loud) return aggroRadius * hearingMultiplier; else return 0; } }


    /// <summary>
    /// Returns a nonzero distance only when the event's volume equals this asset's aggroVolume.
    /// With aggroVolume Loud, a Quiet event yields 0. Any volume not listed falls back to the Loud
    /// distance.
    /// </summary>
    public float GetListenableDistance(AudioAggroEvent audioEvent)
    {
        return audioEvent.volume switch
        {
            AudioAggroEvent.Volume.MediumLoud => hearingDistanceMediumLoud,
            AudioAggroEvent.Volume.Loud => hearingDistanceLoud,
            AudioAggroEvent.Volume.Quiet => hearingDistanceQuiet,
            AudioAggroEvent.Volume.MediumQuiet => hearingDistanceMediumQuiet,
            _ => hearingDistanceLoud,
        };
    }

    [BoxGroup("Movement")]
    public bool nonFriction;
    [BoxGroup("Movement")]
    public bool pathfindThroughGunk;

    [BoxGroup("Combat")]
    public float startingHealth;
    [BoxGroup("Poise")]
    [SerializeField]
    public bool overridePoise;
    [BoxGroup("Poise")]
    [SerializeField]
    public bool overrideKnockbackMultiplier;
    [BoxGroup("Poise")]
    [SerializeField]
    public bool overridePoiseBreakTime;

    [BoxGroup("Poise")]
    [ShowIf("overridePoise")]
    [SerializeField]
    public int startingPoiseOverride;
    [BoxGroup("Poise")]
    [ShowIf("overrideKnockbackMultiplier")]
    [SerializeField]
    public float knockbackMultiplier;
    [ShowIf("overridePoiseBreakTime")]
    [BoxGroup("Poise")]
    [SerializeField]
    public float poiseBreakTimeOverride;


    [BoxGroup("Poise")]
    public Character.CHARACTERWEIGHT weight;
    [BoxGroup("Poise")]
    public bool immuneToPoiseBreak;

    [BoxGroup("Combat")]
    public float moveForce;
    [BoxGroup("Combat")]
    public float rotateSpeed;
    [BoxGroup("Combat")]
    public float minChaseDistance;

    [BoxGroup("Combat")]
    public float defaultLedgeAvoidanceHeight;
    [BoxGroup("Combat")]
    public float defaultLedgeAvoidanceDistance;
    [BoxGroup("Hitboxes")]
    public HitboxData[] hitboxes;

    [BoxGroup("Fishing")]
    public bool requireFishingGame;

    [BoxGroup("Fishing")]
    [ShowIf("requireFishingGame")]
    public FishingStats fishingStats;

    [BoxGroup("Fishing")]
    public bool alwaysShowSpearTarget;
    [BoxGroup("Fishing")]
    public AggroBehaviorFish aggroBehaviorFish;
    /// <summary>
    /// Initialized here so a new asset never holds a null parameter object.
    /// </summary>
    [BoxGroup("Fishing")]
    public FXEmitter.FMODParameter fishingLineParameter = new FXEmitter.FMODParameter();
    [BoxGroup("Fishing")]
    public float Evaporation;
    [BoxGroup("Fishing")]
    [ShowIf("requireFishingGame")]
    public Vector2 maxSpearAngle;

    [BoxGroup("Fishing")]
    [ShowIf("showSuccessAngles")]
    public Vector2 successAngleEntryExit;

    /// <summary>
    /// Thanks to the &amp;&amp; short-circuit, fishingStats is only read when requireFishingGame is
    /// set. The success angles appear only for the Angled mover type.
    /// </summary>
    public bool showSuccessAngles => requireFishingGame && fishingStats.moverType == FishingStats.MoverType.Angled;

    [BoxGroup("Fishing")]
    public bool lookAtPlayerWhenFished;
    [BoxGroup("Drops")]
    public int umamiDrops;
    [BoxGroup("Drops")]
    public Vector2 clipDrops;

    [BoxGroup("Camera")]
    public float extraFocusZoom;
    [BoxGroup("Camera")]
    public Vector3 focusAimTransformOffset;
    [BoxGroup("Camera")]
    public bool ignoreFocusLOS;

    [BoxGroup("etc")]
    public int combatMusicWeight;

    [BoxGroup("etc")]
    public bool ragdollDeath;

    [BoxGroup("etc")]
    public bool actualRagdollDeath;

    [BoxGroup("etc")]
    public bool kinematicDeath;

    [BoxGroup("etc")]
    public bool gravityOnDeath;

    [BoxGroup("etc")]
    public bool blockAutoTargeting;

    [BoxGroup("etc")]
    public ENEMYMATERIAL impactMaterial;

    /// <summary>
    /// Crab, Crystal and Fish take the values 0, 1 and 2. NONE is pinned at 100, so entries added
    /// before it don't change its stored value.
    /// </summary>
    [System.SerializableAttribute]
    public enum ENEMYMATERIAL
    {
        Crab,
        Crystal,
        Fish,
        NONE = 100,
    }

    [BoxGroup("Behavior")]
    public Behavior behavior;
    [BoxGroup("Movement")]
    public Movement movement;
    [BoxGroup("Drops")]
    public Drops drops;
    [BoxGroup("Sounds")]
    public Sounds sounds;
    [BoxGroup("States")]
    public States states;
    [BoxGroup("Effects")]
    public Effects effects;
    [BoxGroup("Umami Ghost")]
    public UmamiGhost umamiGhost;
    [BoxGroup("Materials")]
    public Material[] sharedMaterials;
    [BoxGroup("Materials")]
    public Material[] activeAllyMaterials;
    [BoxGroup("Materials")]
    public Material inactiveUmamiGhostMaterial;

    [System.Serializable]
    public class Behavior
    {
        public bool hasPoiseBar;
        public float poiseMax;
        public float poiseRegenSpeed;
        public float onPoiseDamageRegenDelay;
        public float knockbackMagnitudeLimit;
        public float timeForgetAggroTarget;
        public float secondsUntilAlerted;
        public float secondsUntilYouCanClickFish;
        public float fallDeathDistance;
        public float maxLeashAngle;
        public bool canAimTowardSpawn;
        public bool canTurnTowardOutOfBounds;
        public bool airborneSpearYanked;
        public Hook hook;
        public Spiral spiral;
    }

    [System.Serializable]
    public class Hook
    {
        public bool hookStrafe;
        public float hookForwardMagnitude;
        public float hookStrafeMagnitude;
    }

    [System.Serializable]
    public class Spiral
    {
        public bool spiraling;
    }

    [System.Serializable]
    public class Movement
    {
        public float defaultMoveSpeed;
        public float patrolMoveSpeed;
        /// <summary>
        /// Defaults to 1, so GetSpeedMulti leaves speed unchanged until someone edits it.
        /// </summary>
        public float speedMultiplier = 1;
    }

    [System.Serializable]
    public class Drops
    {
        public bool randomDropClips;
    }

    [System.Serializable]
    public class Sounds
    {
        public string sfxDeath;
        public string sfxAggro;
        public string sfxBeingAttacked;
        public string sfxBeingChargedAttacked;
        public string sfxBeingAttackedNotPrey;
        public string impactSound;
    }

    [System.Serializable]
    public class States
    {
        public AnimationClip poiseBreakClip;
    }

    [System.Serializable]
    public class Effects
    {
        public SSVisuals ssVisuals;
    }

    [System.Serializable]
    public class SSVisuals
    {
        public Color bubbleColor;
    }

    [System.Serializable]
    public class UmamiGhost
    {
        public bool hasUmami;
        public GameObject geodeToUse;
        public float dropFMODVolume;
        public float dropFMODPitch;
        public int specialUmamiRendererIndex;
        public int specialUmamiRendererAmount;
        public Material specialMaterial;
        public Color innerColor;
        public Color largeMonsterColor;
    }

    public float GetSpeedMulti()
    {
        return movement.speedMultiplier;
    }

    public Material GetActiveAllyMaterial(int index)
    {
        // The index must be within activeAllyMaterials; there is no fallback.
        return activeAllyMaterials[index];
    }

    public float GetPoiseBreakTime()
    {
        // Without the override it reads the global value, so GameManager.instance must exist when
        // this is called.
        if (overridePoiseBreakTime) return poiseBreakTimeOverride;

        return GameManager.instance.poiseBreakTime;
    }

    public float GetKnockbackMultiplier()
    {
        // Returns 1 when not overridden, so multiplying by it changes nothing.
        if (overrideKnockbackMultiplier) return knockbackMultiplier;

        return 1.0f;
    }

    public float GetStartingPoise()
    {
        // The int override is widened to float; otherwise the global starting poise from
        // GameManager is used.
        if (overridePoise) return startingPoiseOverride;

        return GameManager.instance.startingPoise;
    }


    /// <summary>
    /// Copies most top-level settings from a live Enemy's fields. Some fields are left with their
    /// current values: the nested groups, hearing and response settings, verticalAggroDistance,
    /// ledge defaults, hitboxes, success angles, fishing extras other than those listed, the camera
    /// zoom and LOS flag, impactMaterial and the materials.
    /// </summary>
    public void CopyFromEnemy(Enemy e)
    {

        this.alwaysAggro = e.alwaysAggro;
        this.constantAggroRadius = e.constantAggroRadius;
        this.aggroRadius = e.aggroRadius;
        this.visualAggroAngle = e.visualAggroAngle;
        this.nonFriction = e.nonFriction;
        this.pathfindThroughGunk = e.canPathfindThroughGunk;
        this.startingHealth = e.startingHealth;
        this.overridePoise = e.overridePoise;
        this.overrideKnockbackMultiplier = e.overrideKnockbackMultiplier;
        this.overridePoiseBreakTime = e.overridePoiseBreakTime;
        this.startingPoiseOverride = e.startingPoiseOverride;
        this.knockbackMultiplier = e.knockbackMultiplier;
        this.poiseBreakTimeOverride = e.poiseBreakTimeOverride;
        this.weight = e.weight;
        this.immuneToPoiseBreak = e.immuneToPoiseBreak;
        this.moveForce = e.moveForce;
        this.rotateSpeed = e.rotateSpeed;
        this.minChaseDistance = e.minChaseDistance;
        this.requireFishingGame = e.requireFishingGame;
        this.fishingStats = e.fishingStats;
        this.alwaysShowSpearTarget = e.alwaysShowSpearTarget;
        this.maxSpearAngle = e.maxSpearAngle;
        this.lookAtPlayerWhenFished = e.lookAtPlayerWhenFished;
        this.umamiDrops = e.umamiDrops;
        this.clipDrops = e.clipDrops;
        this.focusAimTransformOffset = e.focusAimTransformOffset;
        this.combatMusicWeight = e.combatMusicWeight;
        // Unlike the lines around it, this reads the enemy's own stats asset, so the enemy needs
        // stats assigned.
        this.ragdollDeath = e.stats.ragdollDeath;
        this.actualRagdollDeath = e.actualRagdollDeath;
        this.kinematicDeath = e.kinematicDeath;
        this.gravityOnDeath = e.gravityOnDeath;
        this.blockAutoTargeting = e.blockAutoTargeting;

        Debug.Log("Updating enemy stats for " + e.name);
        // Renames the ScriptableObject itself, which changes the name the asset shows in the
        // editor.
        this.name = e.name;
    }
}
