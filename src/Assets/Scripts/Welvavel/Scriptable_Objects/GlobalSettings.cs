/*
 * Central tuning asset for the game: one ScriptableObject whose public fields hold layer masks,
 * fonts and controller sprite sheets, default combat and poise numbers, prefabs, audio and rumble
 * settings, all read by other code through the static settings accessor. That accessor caches the
 * first GlobalSettings found among loaded objects in _s, so every caller shares one instance.
 * Several tuning values come as a default and a Switch pair, and the *_activeValue properties and
 * GetEnemyCullDistance choose between them through PlatformFunctions.IsSwitch. The Foldout and
 * BoxGroup labels only group fields in the inspector and do not change how anything is saved.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using Dreamteck.Splines;
using UnityEngine.EventSystems;

[CreateAssetMenu(menuName = "Game Data/Settings Files/Global Settings")]
public class GlobalSettings : ScriptableObject
{
    /// <summary>
    /// Declared const, so the value is compiled into every place that uses it rather than read from
    /// the asset; changing it means recompiling, not editing the asset.
    /// </summary>
    public const float NORMIE_MASS = 6f;
    
    [BoxGroup("")]
    public StatusEffectStats statusEffects;
    
    public TutorialCollection tutorialCollection;
    
    /// <summary>
    /// Cache behind the settings property; being public, any code can also assign it, and whatever
    /// it holds is returned until it becomes null again.
    /// </summary>
    public static GlobalSettings _s;
    [Foldout("Time")]
    
    public float[] hitPauseTime;
    [Foldout("Layers")]
    public LayerMask environmentLayers;
    [Foldout("Layers")]
    public LayerMask playerLayer;
    [Foldout("Layers")]
    public LayerMask playerBlockingLayers;
    [Foldout("Layers")]
    public LayerMask groundLayers;
    [Foldout("Layers")]
    public LayerMask waterLayers;
    [Foldout("Layers")]
    public LayerMask enemyLayers;
    [Foldout("Layers")]
    public LayerMask cameraPlayerInvisibleLayers;
    [Foldout("Fonts")]
    public FontLanguageList headerFonts;
    [Foldout("Fonts")]
    public FontLanguageList header2Fonts;
    [Foldout("Fonts")]
    public FontLanguageList bodyFonts;
    [Foldout("Fonts")]
    public TMP_SpriteAsset defaultSpriteSheet;
    [Foldout("Fonts")]
    public TMP_SpriteAsset xboxSpriteSheet;
    [Foldout("Fonts")]
    public TMP_SpriteAsset ps4SpriteSheet;
    [Foldout("Fonts")]
    public TMP_SpriteAsset ps5SpriteSheet;
    [Foldout("Fonts")]
    public TMP_SpriteAsset switchSpriteSheet;
    [Foldout("Fonts")]
    public TMP_SpriteAsset keyboardSpriteSheet;
    [Foldout("Fonts")]
    public TMP_SpriteAsset keyboardSpriteSheetRussian;
    [Foldout("Fonts")]
    public TMP_SpriteAsset keyboardSpriteSheetAsian;
    
    [Foldout("Default Stats")]
    public ShellStats defaultShellStats;
    [Foldout("Default Stats")]
    public PhysicMaterial noFrictionMaterial;
    [Foldout("Default Stats")]
    public PhysicMaterial frictionMaterial;
    [Foldout("Default Stats")]
    public PlayerStats defaultPlayerStats;
    [Foldout("Default Stats")]
    public PlayerStats godPlayerStats;
    
    [Foldout("Shell Behavior")]
    public float knockbackResistLight;
    [Foldout("Shell Behavior")]
    public float knockbackResistMedium;
    [Foldout("Shell Behavior")]
    public float knockbackResistHeavy;
    [Foldout("Shell Behavior")]
    public float knockbackResistBlocking;
    [Foldout("Umami drops")]
    public CurrencyCollectable enemyUmamiDropPrefab;
    [Foldout("Umami drops")]
    public Vector3 defaultUmamiDropVelocity;
    /// <summary>
    /// ColorUsage(false, true) hides the alpha channel in the picker and allows HDR values above 1.
    /// </summary>
    [Foldout("Umami")]
    [ColorUsage(false, true)]
    public Color umamiEyesColor;
    [Foldout("Text Colors")]
    public Gradient umamiTextGradient;
    [Foldout("Text Colors")]
    public Gradient gunkTextGradient;
    [Foldout("Text Colors")]
    public Gradient whorlTextGradient;
    [Foldout("Text Colors")]
    public Gradient bleachedTextGradient;
    [Foldout("Scrobs")]
    public ShellModData shellModData;
    
    [Foldout("Optimization"), SerializeField]
	public float defaultShadowDistance;

    [Foldout("Optimization"), SerializeField]
	public float enemyCullDistance;

    [Foldout("Optimization"), SerializeField]
	public float enemyInertDistance;

    [Foldout("Optimization"), SerializeField]
	public float shellCullDistance;

    [Foldout("Optimization for Switch"), SerializeField]
    public float defaultShadowDistance_switch;
    [Foldout("Optimization for Switch"), SerializeField]
    public float enemyCullDistance_switch;
    [Foldout("Optimization for Switch"), SerializeField]
    public float enemyInertDistance_switch;
    [Foldout("Optimization for Switch"), SerializeField]
    public float shellCullDistance_switch;
    // Use these canonical values in most cases
    public float defaultShadowDistance_activeValue
    {
        get
        {
            // Switch builds read the _switch field and every other platform reads the default
            // field, so a value left at zero on either side only shows up on that platform.
            if (!PlatformFunctions.IsSwitch)
            {
                return defaultShadowDistance;
            }
            else
            {
                return defaultShadowDistance_switch;
            }
        }
    }

    [Foldout("RockMaterials")]
    public Material[] rockMaterials;
    [Foldout("RockMaterials")]
    public Material[] rockMaterialsSwitch;

    [Foldout("Audio")]
    public float combatMusicDistanceEnter;

    [Foldout("Audio")]
    public float combatMusicDistanceExit;

    [Foldout("Audio")]
    public int minCombatMusicEnemies;

    [Foldout("Physics")]
    public float extraEnemyGravity;
    
    [Foldout("Combat")]
    public float enemyFallDeathDistance;
    [Foldout("Combat")]
    public float enemyPoiseRecoveryRate;
    [Foldout("Combat")]
    public float enemyPoiseRecoveryDelay;
    /// <summary>
    /// Range(0,1) only limits the inspector slider to 0–1; values assigned from code are not
    /// clamped.
    /// </summary>
    [Foldout("Combat")]
    [Range(0,1)]
    public float umamiPenetrationAmount;
    
    [Foldout("Combat")]
    public float globalPlayerKnockbackMultiplier;
    [Foldout("Combat")]
    public float defaultEnemySelfKnockbackOnShellHit;
    [Foldout("Combat")]
    public float defaultPoiseBreakTime;
    [Foldout("Combat")]
    public float defaultChaseTimeout;
    [Foldout("Combat")]
    public float ghostUmamiDamageMultiplier;
    [Foldout("Combat")]
    public Material ghostMaterial;
    
    [Foldout("Default Enemy Poise")]
    public int defaultEnemyPoiseSmall;
    [Foldout("Default Enemy Poise")]
    public int defaultEnemyPoiseMedium;
    [Foldout("Default Enemy Poise")]
    public int defaultEnemyPoiseLarge;
    [Foldout("Default Enemy Poise")]
    public int defaultEnemyPoiseColossal;
    [Foldout("Default Enemy Poise")]
    public int defaultEnemyPoiseUltraColossal;
    
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamagePhantom;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageDefault;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageHeavy;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageUltraHeavy;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageFalconPunch;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageParry;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageFishing;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageBlock;
    [Foldout("Default Poise Damage")]
    public int defaultPoiseDamageBlockMultihit;
    
    [Foldout("Default Enemy Knockback")]
    public float defaultKnockbackMultiplierSmall;
    [Foldout("Default Enemy Knockback")]
    public float defaultKnockbackMultiplierMedium;
    [Foldout("Default Enemy Knockback")]
    public float defaultKnockbackMultiplierLarge;
    [Foldout("Default Enemy Knockback")]
    public float defaultKnockbackMultiplierColossal;
    [Foldout("Default Enemy Knockback")]
    public float defaultKnockbackMultiplierUltraColossal;
    [Foldout("Other Poise Stats")]
    public float defaultPoiseBreakKnockback;
    [Foldout("Other Poise Stats")]
    public float defaultDeathKnockback;
    [Foldout("Other Poise Stats")]
    public float parryKnockback;
    [Foldout("Assorted Prefabs")]
    public PlayerCorpse playerCorpse;
    [Foldout("Assorted Prefabs")]
    public ProjectileEntity playerBubbleBullet;
    [Foldout("Assorted Prefabs")]
    public ProjectileEntity playerBubbleBulletMid;
    [Foldout("Assorted Prefabs")]
    public ProjectileEntity playerUmamiPebble;
    [Foldout("Assorted Prefabs")]
    public ProjectileEntity playerGunBullet;
    [Foldout("Assorted Prefabs")]
    public UrchinTossUrchin[] playerUrchinToss;
    [Foldout("Assorted Prefabs")]
    public BobbitTrap playerBobbitTrap; 
    [Foldout("Assorted Prefabs")]
    public ChatBubble chatBubble;
    [Foldout("Assorted Prefabs")]
    public Indicator interactableIndicator;
	
	[Foldout("Items")]
	public EnemyStats[] itemFishingMinigameStats;
    [Foldout("Items")]
    public GameObject popupPrefab;
    [Foldout("Items")]
    public FMODUnity.EventReference pickupSFX;
    [Foldout("Items")]
    public Color skillAttackColor, notableObjColor;
    /// <summary>
    /// Initialized to an empty list so a freshly created asset never holds a null costumes list.
    /// </summary>
    [Foldout("Items")]
    public System.Collections.Generic.List<Costume> costumes = new System.Collections.Generic.List<Costume>();
    [Foldout("Items")]
    public int[] shellInsuranceCost;
    [Foldout("Items")]
    public int HpTrainUpPerBattle, AttackTrainUpPerBattle, UmamiTrainUpPerBattle, SlotTrainUpPerBattle, BarbedHookTrainUpPerBattle;

    [Foldout("Audio Aggro")]
    public float defaultAudioAggroRadiusQuiet;
    [Foldout("Audio Aggro")]
    public float defaultAudioAggroRadiusMediumQuiet;
    [Foldout("Audio Aggro")]
    public float defaultAudioAggroRadiusMediumLoud;
    [Foldout("Audio Aggro")]
    public float defaultAudioAggroRadiusLoud;

    [Foldout("Controller Rumble")]
    public float minScreenshakeForRumble;
    [Foldout("Controller Rumble")]
    public float minRumbleIntensity;
    [Foldout("Controller Rumble")]
    public float rumbleIntensityScalar;
    /// <summary>
    /// MinMaxSlider edits x as the lower and y as the upper bound, each kept within 0–3 in the
    /// inspector.
    /// </summary>
    [Foldout("Controller Rumble")]
    [MinMaxSlider(0,3)]
    public Vector2 rumbleTimeRange;
    [Foldout("Controller Rumble")]
    public float rumbleTimeScalar;

    [Foldout("Terrain Profiles")]
    public TerrainProfile[] terrainProfiles;

    [Foldout("etc")]
    public AnimatorOverrideController playerDepressionOverrideController;
    [ShowNativeProperty]
    public static GlobalSettings settings
    {
        get
        {
            // Unity's == null also treats a destroyed object as null, so the lookup runs again
            // after that. FindObjectsOfTypeAll returns loaded objects, including ones outside any
            // scene, and the first match wins when several exist; if none is loaded, the [0] index
            // throws IndexOutOfRangeException.
            if(_s == null) _s = Resources.FindObjectsOfTypeAll<GlobalSettings>()[0];
            
            return _s;
        }
    }
    
     // Use these canonical values in most cases
    public float enemyCullDistance_activeValue
    {
        get
        {
            // Ratio 1 and multiplier 1 give the platform's base distance, quadrupled while in
            // NewCarcinia because 1 is above 0.75.
            return GetEnemyCullDistance(1, 1);
        }
    }

	/// <summary>
	/// Example: cullRatio 0.8, cullMultiplier 2 and enemyCullDistance 50 on a non-Switch build in
	/// NewCarcinia give 2 * 4 * 50 = 400; the same call with cullRatio 0.5 gives 2 * 1 * 50 = 100.
	/// </summary>
	public float GetEnemyCullDistance(float cullRatio, float cullMultiplier)
    {
        // The comparison is strict, so a ratio of exactly 0.75 keeps mod at 1.
        var victory = (cullRatio > 0.75 && Level.instance is Level.NewCarcinia);
        var mod = victory ? 4 : 1;

        if (!PlatformFunctions.IsSwitch)
        {
            return cullMultiplier * mod * enemyCullDistance;
        }
        else
        {
            // The Switch branch applies the same cullMultiplier and mod factors, only to
            // enemyCullDistance_switch.
            return cullMultiplier * mod * enemyCullDistance_switch;
        }
    }

    public float enemyInertDistance_activeValue
    {
        get
        {
            if (!PlatformFunctions.IsSwitch)
            {
                return enemyInertDistance;
            }
            else
            {
                return enemyInertDistance_switch;
            }
        }
    }

    public float shellCullDistance_activeValue
    {
        get
        {
            if (!PlatformFunctions.IsSwitch)
            {
                return shellCullDistance;
            }
            else
            {
                return shellCullDistance_switch;
            }
        }
    }

    /// <summary>
    /// Serializable so Unity can show and save instances of this count-and-weight pair inside
    /// inspector lists; no code in this class reads it.
    /// </summary>
    [Serializable]
    public class EnemyTypeCount
    {
        public int enemyTypeCount;
        public float weight;
    }
}
