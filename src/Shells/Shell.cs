/*
 * A shell entity that the player can pick up, wear, swing as a hammer or see launched as a
 * projectile, and that can finally break. Hits pass through RegisterHitEvent. That method casts a
 * ray behind the shell to hand the damage on to entities there. It then either charges wear to a
 * hammer found on that ray or adds the shell to the inventory, and a hard hit may start the
 * kintsugi break. Die and SpawnShellOnDeath scatter the boing bones as debris before
 * KintsugiRoutine destroys the object. OnWear and OnRemove undo each other's flags, and the static
 * allShells list tracks every enabled shell. Option and stat events keep the wobble, the shine and
 * the low-health vignette up to date.
 */
using System;
using UnityEngine;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;

public class Shell : InteractableEntity, ISpawned, GameManager.ICullable
{
    /// <summary>
    /// This field is static, so all shells share one reference. While it is non-null, Start on any
    /// shell takes the gun-shell branch.
    /// </summary>
    public static Shell gunShell;

    /// <summary>
    /// Loads the asset at Shells/&lt;shellName&gt; from a Resources folder. Resources.Load returns
    /// null when no Shell asset exists at that path.
    /// </summary>
    public static Shell GetShellByName(string shellName)
    {
        return Resources.Load<Shell>($"Shells/{shellName}");
    }

    /// <summary>
    /// Each shell adds itself in OnEnable and leaves in OnDisable, so the list holds only enabled
    /// shells.
    /// </summary>
    public static List<Shell> allShells = new List<Shell>();
    // The most health the shell holds; values skills set on it by key
    public float SHELL_HP_MAX { get { return SHELLSTATS.startingHealth; } }
    public readonly Dictionary<string, float> values = new Dictionary<string, float>();

    /// <summary>
    /// The indexer adds a new key or overwrites an existing one, where Add would throw.
    /// </summary>
    public void SetValue(string key, float value)
    {
        values[key] = value;
    }

    public bool housewarmingUsed = false;
    public float announceTime = 3f; // How long the shell's name stays up when it is picked up
    public ENUMS.SHELLMOVES shellMove;
    public const string shellLayerName = "Shells";
    public bool worn;
    public bool dontDisableShadowCasting;
    [ReadOnly] public string prefabName;
    [SerializeField] [Required()] public ShellStats SHELLSTATS;
    [HideInInspector] public StatBlock.GameStat shellDefStat;
    public BoingKit.BoingBones[] bones; //the usual boing bones to make the shell look springy
    public bool ignoreDefaulthp;
    public bool notSpearable;
    [HideInInspector] public bool blockInteraction = false;
    public Coroutine lowHealthRoutine;
    public Hitbox shellHitbox;

    public bool isProjectile;
    public Vector3 projectileVelocity;

    public Vector3? cachedCenterLocal;
    public Vector3 storedScale = Vector3.zero; //used for shell flipping
    public Vector3 groundReference; //The point on the ground it was spawned around

    public bool dontResetScaleOnRemoval;

    public override bool isShell => true;

    public TEAM _team = TEAM.Neutral;
    /// <summary>
    /// Awake changes two of these initial values: hitstunable becomes false and uniqueFlag becomes
    /// true.
    /// </summary>
    public bool isHammer, isDestroyed, isBeingRemoved, isHeavyShell, hitstunable = true, uniqueFlag;
    public GameObject kintsugiEffect;
    public ParticleSystem shatterParticle; // Bursts where the shell is torn off
    public GameObject jessShell, shellKnight; //The spectral look and the spot its gunk bursts from
    public Transform eyes;
    Renderer[] _renderers;
    /// <summary>
    /// Filled on first read through ??= and includes inactive children. ResetBounds clears the
    /// cache so that the next read collects the renderers again.
    /// </summary>
    public Renderer[] renderers { get { return _renderers ??= GetComponentsInChildren<Renderer>(true); } }
    // In a shell pile or stuck shell (its model shows once it leaves), or a plug its spawner keeps in play
    public ShellPile pile;
    /// <summary>
    /// The first renderer found, or null when the shell has none.
    /// </summary>
    public Renderer model { get { return renderers.Length > 0 ? renderers[0] : null; } }
    public bool partOfShellPile;
    public Transform dungeonRoom;
    public int sireneNodeIndex;
    // A vending machine can's worth: it drops once the player's umami level reaches it
    public int productValue;
    public Spot spot;
    /// <summary>
    /// Searches the children, inactive ones included, on every read; nothing is cached.
    /// </summary>
    public Hurtbox hurtCaller { get { return GetComponentInChildren<Hurtbox>(true); } }
    public bool grounded, hasHome;
    ShellTransition _forceTransition;

    // A transition forced on this shell: runs once set, null stops it
    public ShellTransition forceTransition
    {
        get
        {
            return _forceTransition;
        }
        set
        {
            _forceTransition = value;
            // Each non-null assignment starts its own run of value.Run(this). Assigning null only
            // clears the field and starts nothing new.
            if (value != null) StartCoroutine(value.Run(this));
        }
    }

    public Shell Spawn()
    {
        // Instantiate copies the whole GameObject, so the clone joins allShells once it is
        // enabled.
        return Instantiate(this);
    }

    // Back to the origin of the spot it sits in, which becomes its home
    public void ReturnSpot()
    {
        // Zeroing the local pose snaps the shell to its parent's origin, so this only places it
        // correctly while it is parented to a spot.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        hasHome = true;
    }

    /// <summary>
    /// Does nothing when the shell has no rigidbody.
    /// </summary>
    public void Sleep() { if (rb != null) rb.Sleep(); }
    public PlugSpawner respawner;
    public ProgressReaderBase.ChoiceEnum response;
    public enum ShellState { Idle, Travelling }
    public ShellState state;   // Travelling: on its way down a scuttleport's tube

    public void ResetBounds()
    {
        _renderers = null;
    }

    // Thrown out of its pile with a push and a spin
    public void PulseDie(Vector3 force, Vector3 torque)
    {
        // The body is made non-kinematic first, because forces have no effect on a kinematic
        // rigidbody.
        rb.isKinematic = false;
        rb.AddForce(force, ForceMode.Impulse);
        rb.AddTorque(torque, ForceMode.Impulse);
    }

    // A plug flashes the given times when it's socketed damaged; false stops it
    Coroutine flashes;

    public void SetFlashes(bool on, int times)
    {
        // Any earlier flashing is stopped before a new run starts, so repeated calls never stack
        // two routines. With on set to false, the handle is only cleared.
        if (flashes != null) StopCoroutine(flashes);
        flashes = on ? StartCoroutine(FlashRoutine(times)) : null;
    }

    IEnumerator FlashRoutine(int times)
    {
        // Flashes once every half second. With times 3, flashes begin at 0, 0.5 and 1.0 seconds
        // and the routine ends at 1.5 seconds. While hasView is false, nothing flashes but the
        // waits still run.
        for (int i = 0; i < times; i++)
        {
            if (hasView) view.Flash(Color.white, 0.25f);
            yield return new WaitForSeconds(0.5f);
        }
    }

    public override SpearTech.SPEARHITTYPE spearableType => SpearTech.SPEARHITTYPE.Shell;

    public ShellStats stats => SHELLSTATS;
    // The health the shell's insurance still covers
    public float amountInsured;

    public override bool interactableDetailed => false;

    public bool canBeSaved
    {
        get
        {
            // True in any scene that holds a ShellLab, inactive ones counted. Otherwise it is true
            // only when no NIdle object exists.
            if (FindObjectOfType<ShellLab>(true))
            {
                return true;
            }

            return FindObjectOfType<NIdle>(true) == null;
        }
    }

    /// <summary>
    /// Spearing is blocked by notSpearable, while the shell is being removed, and while it is worn.
    /// </summary>
    public override bool currentlySpearable => !notSpearable && CurrentlySpearable();

    public override bool interactable => !worn && !blockInteraction;

    public override void Start()
    {
        // This checks the static gunShell, not this instance. While gunShell is set, every shell
        // that starts takes this branch, stores the player team and its own defense stat, and
        // returns before subscribing to stat and option events.
        if (gunShell)
        {
            _team = TEAM.Player;
            shellDefStat = new StatBlock.GameStat(location: StatBlock.TYPE.PERSONAL, type: StatBlock.STAT.DEFENSE, name: "Def", key: "SHELL", level: 30);
            return;
        }
        //react to player stats updates to reflect any new shell mods if any
        PlayerStats.playerStatsUpdated += OnPlayerStatsUpdated;
        //react to the options because we want some settings to carry on the behavior for all shell prefabs
        OptionsMenu.optionsChanged += OptionsChanged;
        //we have the first check here to see if any options were adjust since last launch, 
        //but we also have subscribed this gameobject to the optionsChanged event to get any immediate changes from the options menu while we exist
        OptionsChanged("noindex");

        // The wobble reactor follows the same BOING_WOBBLE setting as the bones.
        if (TryGetComponent<BoingKit.BoingReactorProperties>(out var prop))
            prop.SetEnabled(OptionsManager.GetSettingState(SETTING.BOING_WOBBLE));
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The guard keeps a shell listed only once, even if OnEnable runs again without an
        // OnDisable in between.
        if (allShells.Contains(this))
            return;

        allShells.Add(this);
    }
    public override void OnDisable()
    {
        base.OnDisable();

        if (!allShells.Contains(this))
            return;

        allShells.Remove(this);
    }

    public void SetUnderwaterGravity()
    {
        // Physics.gravity is the scene-wide setting, so this changes gravity for every rigidbody,
        // and each call divides it by five again. Drag is set on this shell's rigidbody only.
        Physics.gravity /= 5f;
        GetComponent<Rigidbody>().drag = 4f;
        GetComponent<Rigidbody>().angularDrag = 4f;
    }

    public void SetShine()
    {
        // Modern palette on gives a shine of 1 and off gives 0, the same mapping that
        // OptionsChanged uses.
        SetShine(OptionsManager.GetSettingState(SETTING.MODERN_COLOR_PALLETE) ? 1f : 0f);
    }

    public void SetShine(float f)
    {
        foreach (var rend in renderers)
        {
            // Reading the renderer's current block before setting _Shine keeps its other
            // per-renderer overrides. A property block changes the value without creating material
            // instances.
            var block = new MaterialPropertyBlock();
            rend.GetPropertyBlock(block);
            block.SetFloat("_Shine", f);
            rend.SetPropertyBlock(block);
        }
    }

    public void OptionsChanged(string index)
    {
        // The bones follow BOING_WOBBLE both ways, so this also turns back on the bones that
        // BreakBones disabled. RepairBones relies on that.
        if (!OptionsManager.GetSettingState(SETTING.BOING_WOBBLE))
        {
            foreach (var bone in bones)
            {
                bone.enabled = false;
            }
        }
        else
        {
            foreach (var bone in bones)
            {
                bone.enabled = true;
            }
        }

        if (OptionsManager.GetSettingState(SETTING.MODERN_COLOR_PALLETE))
            SetShine(1f);
        else
            SetShine(0f);
    }
    public override string GetInteractVerb()
    {
        // Only heavy shells offer the Take verb, and only underwater. Every other case returns an
        // empty verb.
        if (Player.instance.Underwater && stats.weight == ShellStats.WEIGHT.Heavy)
            return Localization.GetLocalizedString("TAKE_SHELL", "Take {0}");
        else
            return "";
    }

    public override void OnSetHealth(float health)
    {
        CheckLowHealth();
    }
    public void CheckLowHealth()
    {
        // An inactive object can't start coroutines, so the check ends here until a later health
        // change or stats update calls it again.
        if (!isActiveAndEnabled)
            return;

        if(lowHealthRoutine != null)
            StopCoroutine(lowHealthRoutine);

        // A running flash is stopped first and restarted only while health is below 60% of the
        // starting value and above zero. With 100 starting health, 59 starts it, while 60 or 0
        // does not.
        if(currentHealth < startingHealth * 0.6f && currentHealth > 0)
            lowHealthRoutine = StartCoroutine(LowHealthFlashRoutine());
    }

    public bool isLowHealth { get { return currentHealth < startingHealth * 0.6f && currentHealth > 0; } }
    /// <summary>
    /// Below a third of the starting health: with 100, a value of 32 counts and 33 does not.
    /// </summary>
    public bool isSuperLowHealth { get { return currentHealth < startingHealth * 0.33f && currentHealth > 0; } }

    public IEnumerator LowHealthFlashRoutine()
    {
        // showEntityHealth reads isHammer, so for shells that aren't hammers the loop only waits
        // frame by frame until health reaches zero.
        while (currentHealth > 0)
        {
            if (showEntityHealth)
            {
                float intensity = isSuperLowHealth ? 0.7f : 0.3f;

                // Time.time modulo the period turns the vignette on for the first 0.3 seconds of
                // each cycle. When low, the cycle is 1 second at weight 0.3; when super low, it is
                // 0.7 seconds at weight 0.7.
                if (Time.time % (isSuperLowHealth ? 0.7f : 1f) < 0.3f)
                {
                    CameraController.instance.vignettePostProcessing.weight = intensity;
                }
            }

            yield return null;
        }

        // Reached only after the loop sees health at zero.
        CameraController.instance.vignettePostProcessing.weight = 0f;
    }

    public override bool showEntityHealth => isHammer;

    public override void Awake()
    {
        base.Awake();

        // Cached here; GetCenter fetches the rigidbody itself if it is read before Awake.
        _rb = GetComponent<Rigidbody>();
        _team = TEAM.Neutral;
        hitstunable = false;
        uniqueFlag = true;
    }

    public override TEAM team
    {
        get
        {
            // A worn shell always counts as the player's team. Otherwise the stored team applies,
            // which Awake sets to Neutral and the gun-shell branch of Start sets to Player.
            if (worn)
                return TEAM.Player;
        
            return _team;
        }
    }

    public void BecomeProjectile(Vector3 velocity)
    {
        StartCoroutine(ProjectileRoutine(velocity));
    }

    public void OnCollisionEnter(Collision coll)
    {
        // Collisions only produce a hit while ProjectileRoutine has the shell in flight.
        if(isProjectile)
        {
            HitEvent projectileImpact = new HitEvent();
            projectileImpact.hitType = HitEvent.HITTYPE.SHELL;
            projectileImpact.source = this;
            projectileImpact.target = coll.collider.GetComponentInParent<Entity>() ?? this;
            // Zero damage, so the impact carries only the launch velocity as knockback.
            projectileImpact.damage = 0;
            projectileImpact.knockback = projectileVelocity;
            projectileImpact.contactPoint = transform.position;

            HitSomething(projectileImpact);
        }
    }

    public Entity startingAggressor;
    public override Entity sourceEntity => null;

    public IEnumerator ProjectileRoutine(Vector3 velocity)
    {
        projectileVelocity = velocity;

        isProjectile = true;
        Collider col = GetComponent<Collider>();
        col.enabled = true;
        var rb = GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.velocity = velocity;
        // The torque axis is velocity crossed with up, so the shell tumbles end over end along its
        // path. VelocityChange ignores mass.
        rb.AddTorque(Vector3.Cross(velocity, Vector3.up), ForceMode.VelocityChange);

        float maxSafeTime = 1f;
        // Flight ends after one second at most, or sooner once the speed falls to 0.01 or below.
        while (maxSafeTime > 0 && rb.velocity.magnitude > 0.01f)
        {
            maxSafeTime -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // Afterwards the shell is frozen with its collider off, so collisions no longer reach it.
        isProjectile = false;

        rb.isKinematic = true;
        col.enabled = false;


    }

    public void TakeHammerDamage(int damage = 10)
    {
        //Ignore 0 damage when trying to raycast hit; causes a bunch of audio overlap when that happens!
        if (damage == 0)
            return;

        HitEvent hammerHit = new HitEvent();
        hammerHit.hitType = HitEvent.HITTYPE.SHELL;
        hammerHit.source = Player.instance;
        hammerHit.target = this;
        hammerHit.damage = damage;
        // The direction away from the player is flattened, lifted and scaled. For a player
        // straight along x this gives (7.5, 0, 0), then (7.5, 0.25, 0), then (168.75, 5.625, 0)
        // before the resist factor is applied.
        Vector3 hammerKnockback = (transform.position - Player.instance.transform.position).normalized * 7.5f;
        hammerKnockback.y = 0;
        hammerKnockback += Vector3.up * 0.25f;
        hammerKnockback *= 22.5f;
        hammerHit.knockback = hammerKnockback * (1f - SHELLSTATS.GetKnockbackResist());
        hammerHit.contactPoint = transform.position;

        TakeDamage(hammerHit);
    }

    public void TakeSelfInflictedDamage(float damage)
    {
        // Uses zero knockback at the shell's own position and runs through the same TakeDamage
        // path as other hits.
        TakeDamage(new HitEvent(this, transform.position, Vector3.zero, damage));
    }
    public override void TakeDamage(float damage)
    {
        // A bare damage amount on a shell is handled as self-inflicted.
        TakeSelfInflictedDamage(damage);
    }

    public override void RegisterHitEvent(HitEvent e)
    {
        ShellCollectable hammer = null;
        
        bool hammerBroke = false;
        bool hammerPierce = false;

        if (!isHammer)
        {
            // The direction defaults to the knockback and, when there is a source, points from the
            // shell toward it.
            Vector3 pointer = e.knockback.normalized;

            if (e.source != null)
                pointer = (e.source.transform.position - transform.position).normalized;

            // The ray starts five units behind the shell, on the side away from the source, and
            // runs five units toward the source, ending at the shell's position. With no source
            // and zero knockback, both the direction and the length are zero.
            var hits = Physics.RaycastAll(transform.position - (pointer * 5f), pointer, pointer.magnitude * 5, Physics.DefaultRaycastLayers);

            //Sort in distance order
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            //Entities that were already damaged by this hit
            List<Entity> alreadyDamagedEntities = new List<Entity>();

            foreach (var hit in hits)
            {
                // Each hammer found on the ray overwrites the last, so the farthest hammer along
                // the ray decides the hammer branch below.
                var com = hit.collider.GetComponentInParent<Shell>();
                if (com != null && com.isHammer && com.SHELLSTATS.shellCollectable is ShellCollectable shell)
                {
                    hammer = shell;
                }

                var ent = hit.collider.GetComponentInParent<Entity>();
                if (ent != null && !alreadyDamagedEntities.Contains(ent))
                {
                    alreadyDamagedEntities.Add(ent);

                    // Reaching the source ends the scan, so nothing beyond it is damaged. A source
                    // that isn't on the player team marks the hammer as broken.
                    if (ent.Equals(e.source))
                    {
                        if (ent.team != TEAM.Player)
                        {
                            hammerBroke = true;
                        }
                        break;
                    }

                    // Shells, the player and hermit mimics are skipped, but they are already
                    // recorded as seen.
                    if (ent is Shell || ent.isPlayer || ent is HermitMimic)
                        continue;
                    HitEvent copy = new HitEvent(e);

                    copy.target = ent;

                    Debug.Log("Shell hit: " + ent.name);

                    // Characters get their knockback capped at 5. A copy with magnitude 12 keeps
                    // its direction at length 5.
                    if (copy.knockback.magnitude > 5 && ent is Character)
                    {
                        copy.knockback = copy.knockback.normalized * 5;
                    }

                    ent.TakeDamage(copy);

                    hammerPierce = true;
                }
            }

            // A hit at or above the shell's defense recoils onto the player as 10 damage at the
            // contact point.
            if (e.damage >= stats.defStat)
            {
                var recoilHit = new HitEvent(Player.instance, e.contactPoint, Vector3.zero, 10);
                recoilHit.contactPoint = e.contactPoint;
                Player.instance.TakeDamage(recoilHit);
            }
        }

        // Without a hammer, the shell is collected. In a scene with a ShellLab this happens only
        // when a ShellLabKeeper exists, which is also alerted; elsewhere it always happens. Either
        // way, one is added to the inventory count.
        if (!hammer)
        {
            if (FindObjectOfType<ShellLab>(true) != null)
            {
                var labKeeper = FindObjectOfType<ShellLabKeeper>(true);
                if (labKeeper != null)
                {
                    UIStatus.mem.TryAddShell(SHELLSTATS);
                    labKeeper?.AlertNewShell();
                    CrabFile.current.inventoryData.AdjustAmount(SHELLSTATS.shellCollectable, 1);
                }
            }
            else
            {
                UIStatus.mem.TryAddShell(SHELLSTATS);
                CrabFile.current.inventoryData.AdjustAmount(SHELLSTATS.shellCollectable, 1);
            }
        }
        else
        {
            // OnRemove runs as a removal of a shell that wasn't a hammer before any wear is
            // charged.
            OnRemove(false);

            // Wear is a share of starting health: with 100, a broken hammer loses 100, a pierce 50
            // and anything else 25. Broke takes precedence over pierce.
            if (hammerBroke)
            {
                WearDurability(1);
            }
            else if (hammerPierce)
            {
                WearDurability(0.5f);
            }
            else
            {
                WearDurability(0.25f);
            }
        }

        // Read before base.RegisterHitEvent runs, so it sees health as it was when the hit
        // arrived. Damage 30 against 25 health counts as hard even when 30 is below the defense
        // stat.
        bool IsHardCollision = e.damage >= stats.defStat || currentHealth <= e.damage;

        base.RegisterHitEvent(e);

        if (IsHardCollision && !isDestroyed)
        {
            // Only the player, a shell gun whose startingAggressor is the player, or this shell
            // itself as the source can start the kintsugi break.
            if (e.source is Player || (e.source is ShellGun bullet && bullet.startingAggressor is Player) || e.source == this)
            {
                Kintsugi();
            }
        }
    }

    public void OnPlayerStatsUpdated()
    {
        CheckLowHealth();
    }

    //Wear on a shell used as a hammer: the amount is the share of its health it loses
    public void WearDurability(float amount)
    {
        // Example: an amount of 0.5 on a shell with 80 starting health deals 40 damage.
        TakeSelfInflictedDamage(amount * startingHealth);
    }

    public void Kintsugi()
    {
        // The flag makes the break happen once. Die sets it too, so calling this afterwards does
        // nothing.
        if (kintsugiTriggered) return;
        kintsugiTriggered = true;
        StartCoroutine(KintsugiRoutine());
    }

    public void wear()
    {
        worn = true;
    }

    public void DisallowInteractions()
    {
        // isHammer also switches the low-health display, since showEntityHealth reads it.
        isHammer = true;
        blockInteraction = true;
    }

    public void AllowInteractions()
    {
        isHammer = false;
        blockInteraction = false;
    }

    //A worn shell's boing bones stop wobbling, a removed one's wobble again as the options say
    public void BreakBones() { foreach (var bone in bones)
    {
        bone.ResetBones(false);
        bone.enabled = false;
    } }

    public void RepairBones()
    {
        // Re-applies the option state, which turns the bones back on only when BOING_WOBBLE is
        // set.
        OptionsChanged("noindex");
    }

    public void EnsureSpawnEffectIsPlayed()
    {
        AudioManager.PlayOneShot(SHELLSTATS.sounds.spawn, gameObject);
    }

    public Vector3 AdjustKnockback(Vector3 knockback)
    {
        return knockback;
    }
    public override Vector3 GetCenter()
    {
        //someone is calling this before rb is properly setup, so this is a safety check to avoid a NullRef
        if (_rb is null)
            _rb = GetComponent<Rigidbody>();

        return _rb.position;
    }

    public virtual void OnWear(Transform wearSpot, bool wearAsHammer = false)
    {
        enabled = true;

        // Clearing storedScale on wear means OnRemove keeps the current scale unless storedScale
        // is set while the shell is worn.
        storedScale = Vector3.zero;

        var collectable = this;

        collectable.enabled = true;
        collectable.wear();

        if(wearAsHammer) //decide how the shell should be held if wearAsHammer
            collectable.DisallowInteractions();
        
        BreakBones();

        //See the shell's stats immediately
        UpdateInteractableIndicator();

        Player.instance.crouching = false;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Removing the handlers here also serves OnRemove, which calls this method and then
        // subscribes again.
        PlayerStats.playerStatsUpdated -= OnPlayerStatsUpdated;
        OptionsMenu.optionsChanged -= OptionsChanged;

        if (Player.instance != null && Player.instance.focusTarget == this)
        {
            Player.instance.focusTarget = null;
        }
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Aside()
    {
        gameObject.SetActive(false);
    }

    public void DiscoverShell()
    {
        // Expects at least one stowaway. The HUD notice shows until the inventory holds stowaway
        // 0.
        if (!CrabFile.current.inventoryData.HasItem(SHELLSTATS.shellStowaways[0]))
            GUIManager.instance.HUD.NewShellDiscovered(SHELLSTATS.shellCollectable.GetIcon());
    }
    public bool IsNewShell()
    {
        return !UIStatus.mem.shellSeen.Contains(SHELLSTATS);
    }
    public virtual void OnRemove(bool wasHammer = false)
    {
        // A zero storedScale means no scale was saved, so the current scale stays.
        transform.localScale = storedScale == Vector3.zero ? transform.localScale : storedScale;
        OnDestroy();
        // OnDestroy has just removed both handlers, so adding them again leaves one of each rather
        // than a duplicate.
        PlayerStats.playerStatsUpdated += OnPlayerStatsUpdated;
        OptionsMenu.optionsChanged += OptionsChanged;
        enabled = false;
        
        // collectable is this same component, so both enabled writes act on one object.
        var collectable = this;
        collectable.enabled = false;
        
        if(wasHammer)
            collectable.AllowInteractions();

        RepairBones();

        Player.instance.crouching = false;
    }

    [Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
    public void SetCulled(bool culled)
    {
        // A culled shell stops casting shadows unless dontDisableShadowCasting is set. The
        // attribute turns off IL2CPP null checks for this method only.
        if(dontDisableShadowCasting == false)
        {
            foreach (var rend in renderers)
            {
                rend.shadowCastingMode = culled
                    ? UnityEngine.Rendering.ShadowCastingMode.Off
                    : UnityEngine.Rendering.ShadowCastingMode.On;
            }
        }
    }

    public override void GetReleased()
    {
        base.GetReleased();
    }

    public void HitSomething(HitEvent e)
    {
        // The player is ignored, and so is a hermit mimic unless its starting shell is a mimic
        // shell.
        if (e.target == Player.instance)
            return;

        if (e.target is HermitMimic mim && !mim.startingShell.isMimicShell)
            return;

        if (isProjectile)
        {
            if (e.target is Shell) //Shell Projectile HITS ANOTHER SHELL: Both Shell Projectiles stop being projectiles
            {
                isProjectile = false;
            }
            else //Shell Projectile HITS NOT A SHELL: Stop being projectile, activate events, and register the Hit Event
            {
                isProjectile = false;
                SetEventsActive(true);
                RegisterHitEvent(e);
            }
        }
        else
        {
            // Outside projectile flight, a hit only adjusts knockback through ModifyPlayerHit.
            ModifyPlayerHit(e);
        }
    }

    public void SetEventsActive(bool active)
    {
        PlayerMonoBehaviourActions actions = Player.instance.PlayerActions;
        // Looks up this shell's handlers in the player's hit and umami registries and raises each
        // one found to MODIFIER priority. Handlers that aren't registered are left alone.
        var hitListener = actions.onSuccessfulHit.registry.Find(ModifyPlayerHit);
        if (hitListener != null)
            hitListener.priority = HitRegistry<HitEvent>.PRIORITY.MODIFIER;
        var regenListener = actions.onUmamiRegen.registry.Find(ModifyUmamiRegen);
        if (regenListener != null)
            regenListener.priority = HitRegistry<UmamiRegenEvent>.PRIORITY.MODIFIER;
    }

    public void ModifyPlayerHit(HitEvent e)
    {
        switch (e.hitType)
        {
            case HitEvent.HITTYPE.PUSH:
                //Scale knockback with defStat to balance
                e.knockback *= 1f - SHELLSTATS.GetKnockbackResist();

                break;

            // Uppercut, upwards and heavy-push hits pass through unchanged.
            case HitEvent.HITTYPE.UPPERCUT:
            case HitEvent.HITTYPE.UPWARDS:
                break;

            case HitEvent.HITTYPE.HEAVYPUSH:
                break;
        }
    }
    public void ModifyUmamiRegen(UmamiRegenEvent e)
    {
    }

    [HideInInspector] public bool kintsugiTriggered = false;
    public Shell spawnShellToWearOnDeath;
    public bool shellCanKintsugi;
    [HideInInspector] public bool isMimicShell;

    // A hermit mimic takes this shell on at its shell spot
    public void Equip(HermitMimic mimic)
    {
        isMimicShell = true;
        // SetParent with true keeps the world pose, so the shell doesn't jump when attached.
        transform.SetParent(mimic.shellSpot, true);
        mimic.currentShell = this;
    }

    // The mimic's shell pops off its back
    public void Pop(HermitMimic mimic)
    {
        mimic.currentShell = null;
        transform.SetParent(null, true);
        // The launch speed is the mimic's knockback value along its up axis.
        BecomeProjectile(mimic.transform.up * mimic.knockback);
    }

    public float t;
    public float shellRestInterval;

    public IEnumerator KintsugiRoutine()
    {
        // Counts about one second of frame time. For glass, each pass also waits 0.05 seconds and
        // a frame that aren't added to f, so the glass break lasts longer.
        for (float f = 0; f < 1f; f += Time.deltaTime)
        {
            if (SHELLSTATS.shellMaterial == ShellStats.SHELLMATERIAL.Glass)
            {
                yield return new WaitForSeconds(0.05f);

                foreach (var boingBone in bones)
                {
                    boingBone.ResetBones(false);
                }

                yield return new WaitForEndOfFrame();
                
                foreach (var boingBone in bones)
                {
                    boingBone.ResetBones(false);
                }

                // The switch to the kintsugi meshes repeats on every glass pass.
                SetKintsugiGraphicsOn();
            }

            yield return null;
        }

        // The effect is parented to the main camera, then placed at the shell's pose in world
        // space.
        var kint = Instantiate(kintsugiEffect, Camera.main.transform);
        kint.transform.position = transform.position;
        kint.transform.rotation = transform.rotation;

        //Play FMOD SFX
        AudioManager.PlayOneShot(SHELLSTATS.sounds.mimicBreak, gameObject);

        // A shell that can kintsugi leaves a replacement by the player: spawnShellToWearOnDeath
        // when it is set, otherwise a random entry of the asset list's shells.
        if (shellCanKintsugi)
        {
            var player = Player.instance;
            var newShell = spawnShellToWearOnDeath ? Instantiate(spawnShellToWearOnDeath) : Instantiate(AssetListCollection.instance.shells[UnityEngine.Random.Range(0, AssetListCollection.instance.shells.Count)]);
            // Offset 0.5 up, 0.25 right and 0.25 forward along the player's own axes.
            newShell.transform.position = player.transform.position;
            newShell.transform.position += player.transform.up * 0.5f;
            newShell.transform.position += player.transform.right * 0.25f;
            newShell.transform.position += player.transform.forward * 0.25f;
            newShell.transform.rotation = transform.rotation;

            newShell.EnsureSpawnEffectIsPlayed();

            foreach (var boingBone in newShell.bones)
            {
                boingBone.ResetBones(false);
            }
        }

        isDestroyed = true;
        Destroy(gameObject);
    }

    public void SetKintsugiGraphicsOn()
    {
        foreach (var boingBone in bones)
        {
            boingBone.gameObject.SetActive(false);
        }

        foreach (var meshRenderer in GetComponentsInChildren<MeshRenderer>(true))
        {
            if (meshRenderer.gameObject.name.Contains("_Kintsugi"))
            {
                meshRenderer.gameObject.SetActive(true);
            }
        }
    }
    public override void Die(HitEvent killEvent)
    {
        // Set first so that any Kintsugi call during the break does nothing.
        kintsugiTriggered = true;

        // Mimic shells skip the debris and the unequip step and go straight to the break routine.
        if (isMimicShell)
        {
            StartCoroutine(KintsugiRoutine());

            return;
        }

        // Captured before SpawnShellOnDeath, which takes the shell off the player and would make
        // this check false.
        bool wearing = Player.instance.currentShell == gameObject;

        SpawnShellOnDeath(wearing);

        if (Player.instance.currentShell == gameObject)
        {
            Player.instance.TakeShell(null);
        }

        StartCoroutine(KintsugiRoutine());
    }

    public void SpawnShellOnDeath(bool wearing)
    {
        if (Player.instance.currentShell == gameObject)
        {
            Player.instance.TakeShell(null);
        }

        // Falls back to the plain break sound when playing the break-bullet sound throws.
        try
        {
            AudioManager.PlayOneShot(SHELLSTATS.sounds.breakBullet, gameObject);
        }
        catch
        {
            AudioManager.PlayOneShot(SHELLSTATS.sounds.shellBreak, gameObject);
        }

        List<ShellGun> bullets = new List<ShellGun>();

        foreach (var bone in bones)
        {
            // Shells that can't kintsugi turn each bone into flying debris; shells that can only
            // hide their bones.
            if(shellCanKintsugi == false)
            {
                // Each bone object is expected to carry a Rigidbody and a ShellGun, since both are
                // fetched without a null check.
                GameObject looseBone = Instantiate(bone.gameObject);

                looseBone.GetComponent<BoingKit.BoingBones>().enabled = false;
                looseBone.GetComponent<Rigidbody>().isKinematic = false;
                // Acceleration mode ignores mass. The pull is 5000 toward the player, and the
                // torque is one random value between -5000 and 5000 applied equally on all three
                // axes.
                looseBone.GetComponent<Rigidbody>().AddForce(transform.position.DirectionTowards(Player.instance.transform.position) * 5000, ForceMode.Acceleration);
                looseBone.GetComponent<Rigidbody>().AddTorque(Vector3.one * 5000 * UnityEngine.Random.Range(-1f, 1f), ForceMode.Acceleration);
                looseBone.transform.parent = AreaManager.instance.transform;

                looseBone.AddComponent<Fades>();
                looseBone.GetComponent<ShellGun>().spawnShellToWearOnDeath = spawnShellToWearOnDeath;
                looseBone.layer = LayerMask.NameToLayer("Default");

                // Each piece lasts at most 15 seconds, through both this Destroy and
                // forcedDestroyTime.
                Destroy(looseBone, 15f);

                var bul = looseBone.AddComponent<ProjectileEntity>();
                bul.bulletOwner = this;
                bul.forcedDestroyTime = 15f;

                bullets.Add(bul.GetComponentInChildren<ShellGun>());

                // The piece keeps this shell as owner only when the shell was worn; otherwise it
                // has none.
                if (wearing == false)
                {
                    bul.bulletOwner = null;
                }
            }
            else
            {

                bone.ResetBones(false);
                bone.gameObject.SetActive(false);
            }
        }

        if (shellCanKintsugi == false)
        {
            // Pieces ignore each other's colliders pairwise, so n pieces make n(n-1)
            // IgnoreCollision calls.
            foreach (var shell in bullets)
            {
                foreach (var otherBullet in bullets)
                {
                    if (shell == otherBullet)
                        continue;

                    Physics.IgnoreCollision(shell.GetComponent<Collider>(), otherBullet.GetComponent<Collider>());
                }
            }
        }

        // A temporary object at the break spot plays the sound and is destroyed after two seconds,
        // independently of this shell.
        var gob = new GameObject("Breaking");
        gob.transform.position = transform.position;
        AudioManager.PlayOneShot("Shell/Shell_Break_Into_Shells2", gob);
        Destroy(gob, 2f);
    }

    public override void Interact()
    {
        if (worn) return;

        // Taking the shell requires no pause transition, no running dialogue, a rigidbody and no
        // interaction block.
        if (!AreaManager.inPauseTransition && !DialogueManager.instance.dialogueIsRunning)
            if (rb != null)
                if (!blockInteraction)
                {
                    Player.instance.TakeShell(gameObject);
                }
    }

    public ShellStats.WEIGHT GetRollWeight()
    {
        var stats = SHELLSTATS;
        
        // Example: a Medium glass shell after the main goals rolls as Heavy, and a Heavy rubber
        // one then rolls as Medium. Before the main goals, both roll as Medium. A shell that can't
        // roll counts as Heavy, and Light stays Light.
        if (stats.canRoll == false)
            return ShellStats.WEIGHT.Heavy;

        if (stats.weight == ShellStats.WEIGHT.Heavy)
        {
            if (UIStatus.mem.afterMainGoalsFinished)
            {
                if (SHELLSTATS.shellMaterial == ShellStats.SHELLMATERIAL.Rubber)
                {
                    return ShellStats.WEIGHT.Medium;
                }

                return ShellStats.WEIGHT.Heavy;
            }

            return ShellStats.WEIGHT.Medium;
        }

        if (stats.weight == ShellStats.WEIGHT.Medium)
        {
            if (UIStatus.mem.afterMainGoalsFinished && SHELLSTATS.shellMaterial != ShellStats.SHELLMATERIAL.Rubber)
            {
                return ShellStats.WEIGHT.Heavy;
            }

            return ShellStats.WEIGHT.Medium;
        }

        return stats.weight;
    }

    [Button()]
    public void ResetHealth()
    {
        // Heavy shells reset to a third of their starting health: 90 gives 30.
        health = isHeavyShell ? startingHealth /3 : startingHealth;
        CheckLowHealth();
    }
    [Button()]
    public void DebugSetHealthRatio()
    {
        SetHealthRatio(UnityEngine.Random.Range(0f, 1f));
    }
    public void SetHealthRatio(float ratio)
    {
        // A ratio of 0.5 with 80 starting health sets 40. The ratio isn't range-checked.
        health = startingHealth * ratio;
    }

    [Button()]
    public void CollectBoingBones()
    {
        // Collects bones from the whole hierarchy, active children only.
        bones = GetComponentsInChildren<BoingKit.BoingBones>();
    }
    public override void UpdateEntity()
    {
        if (Player.instance == null)
            return;

        CheckBoingBones(bones.Length);

        // isDestroyed is a timed flag. t accumulates frame time and clears the flag once it passes
        // shellRestInterval, then restarts from zero.
        if(isDestroyed)
        {
            t += Time.deltaTime;
            if(t > shellRestInterval)
            {
                t = 0;
                isDestroyed = false;
            }
        }
    }

    public void CheckBoingBones(int length)
    {
        if (bones.Length != length)
        {
            bones = GetComponentsInChildren<BoingKit.BoingBones>();
        }
    }

    public bool CurrentlySpearable()
    {
        return (isBeingRemoved == false && (worn == false));
    }

    public void SetCullByDistanceThresholdPassed(bool distanceThresholdPassed)
    {
        // Passing the distance threshold maps directly to shadow culling.
        SetCulled(distanceThresholdPassed);
    }

    public Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Worn shells stay out of the culling list.
    /// </summary>
    public bool ShouldBeInCullableList => !worn;
}
