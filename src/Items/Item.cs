/*
 * Handles a collectable placed in the world, from load to pickup. OnEnable registers the item as a
 * spear target and starts LoadFromSave. LoadFromSave waits for the save file, then gets or adds
 * the save component. It removes the item if the save marks it collected, if it is a map already
 * owned, or if the inventory already holds its cap. Start records the spawn transform and removes
 * items that sit in the wrong kind of place. It also spawns particles and can queue a ground snap
 * through ItemManager and the shared waitingForRaycastList. Interact and ObtainItem show a
 * notification, add the amount to the inventory, run onInteract, destroy the item and mark its
 * save entry inactive.
 */
using static AudioManager;
using ItemDatabase;
using NaughtyAttributes;
using PersistentValues;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Item : InteractableEntity
{
    /// <summary>
    /// Persisted state for this item. LoadFromSave fetches the component or adds one. Start writes
    /// the spawn position and rotation into it, and ObtainItem sets entityInactive.
    /// </summary>
    public SaveStateKillableEntity save;
    public bool obtained;
    public bool playPickupAnimation = true;
    public string speakerName, destroyDialogue;
    public float moveBurden;
    public GameObject fxP;
    public readonly Dictionary<string, object> customData = new Dictionary<string, object>();

    public bool AttemptPickUp(Player player, bool force, bool quiet)
    {
        // force skips both the already-obtained check and the interactable check. quiet skips the
        // sound, which is the default perk event because the path passed is null.
        if (!force && (obtained || !interactable)) return false;
        if (!quiet) PlayPerkSound(this, null);
        return true;
    }

    /// <summary>
    /// Only sets the flags. Adding the item to the inventory happens in ObtainItem.
    /// </summary>
    public void PickUp(Player player)
    {
        obtained = true;
        player.hasHeldThing = true;
    }

    // Lets go of the item the player held
    public void Handle(Player player)
    {
        player.hasHeldThing = false;
        transform.SetParent(null);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    // The item's line in the dialogue box; its key starts with the speaker
    public void DOText(string dialogue, string speaker)
    {
        // The lookup key is speaker and dialogue joined by a slash. For example, speaker "Guard"
        // and dialogue "Hello" give "Guard/Hello". A null or empty speaker gives just "Hello".
        DialogueManager.instance.RunDialogueIndex(string.IsNullOrEmpty(speaker) ? dialogue : speaker + "/" + dialogue);
    }

    public void FadeObjectFromWhite(MeshRenderer mr, float time)
    {
        // Saves the current color before whitening the material, then tweens back to that saved
        // color over time seconds.
        Color color = mr.material.color;
        mr.material.color = Color.white;
        mr.material.DOColor(color, time);
    }

    public void PlayPerkSound(Item perk, string eventPath)
    {
        // A null eventPath falls back to the default perk event. The sound plays at the given
        // perk's position, not at this item's position.
        FMODUnity.RuntimeManager.PlayOneShot(eventPath ?? "event:/Perk", perk.transform.position);
    }

    public void PlayEffect(GameObject fx)
    {
        if (fx != null) Instantiate(fx, transform.position, transform.rotation);
    }

    public IEnumerator pauseRoutine(float seconds)
    {
        // WaitForSecondsRealtime counts unscaled time, so the wait ends after seconds even while
        // time scale is changed.
        TimeController.RequestPause(seconds);
        yield return new WaitForSecondsRealtime(seconds);
    }

    public void RemoveStatusEffect(string effectName)
    {
        // Effects match by their ToString text. The loop runs over the separate list that FindAll
        // returns.
        foreach (StatusEffect e in statusEffects.currentEffects.FindAll(e => e.ToString() == effectName)) e.Remove(this);
    }
    #region Properties and References
    public string DisplayName
    {
        get
        {
            // Item data's name takes priority over the serialized displayName, which the inspector
            // hides when item data is set.
            if (hasItemData)
                return item.displayName;
            else
                return displayName;
        }
    }
    public bool hasItemData { get { return item != null; } }
    public string itemName { get { return DisplayName; } }

    public void ShowNotification()
    {
        GUIManager.instance.HUD.itemNotification.Play(DisplayName, hasItemData && item.isStowaway, hasItemData ? item.icon : overrideIcon, "", amount);
    }

    // Where the item lies: inside the level's water, cave or ocean volumes, or on a destructible ledge (a wrong placement)
    public bool inWater { get { return InVolume("Water"); } }
    public bool inCave { get { return InVolume("Cave"); } }
    public bool inOcean { get { return InVolume("Ocean"); } }
    /// <summary>
    /// Casts from half a unit above the pivot, 1.5 units down, so it finds destructible geometry up
    /// to one unit below the pivot. Triggers are ignored.
    /// </summary>
    public bool placedOnDestructibleLedge { get { return Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, 1.5f, LayerMask.GetMask("EnvironmentDestructible"), QueryTriggerInteraction.Ignore); } }

    bool InVolume(string layer)
    {
        // A 0.1-radius sphere at the pivot. Trigger colliders count, so trigger volumes on the
        // named layer register.
        return Physics.CheckSphere(transform.position, 0.1f, LayerMask.GetMask(layer), QueryTriggerInteraction.Collide);
    }
    public override bool interactable
    {
        get
        {
            // Also blocks interaction while the player lacks control.
            return currentlyInteractable && Player.instance.hasControl;
        }
    }
    public override bool currentlySpearable
    {
        get
        {
            // Out of water the item is always spearable. In water it is spearable only when the
            // player has a spear.
            if (inWater && Player.instance.spear != null)
                return true;
            else if (!inWater)
                return true;
            else
                return false;
        }
    }
    public override bool NeedsUpdate { get { return base.NeedsUpdate || hasItemData; } }

    public override bool requireFishingGame
    {
        get
        {
            return fishingMinigameStats != null && fishingMinigameStats.requireFishingGame;
        }
    }

    /// <summary>
    /// The override stats win over the item data's enemyStats. With neither, this is null, and
    /// requireFishingGame is then false.
    /// </summary>
    public EnemyStats fishingMinigameStats { get { return overrideFishingMinigameStats != null ? overrideFishingMinigameStats : (hasItemData ? item.enemyStats : null); } }
    public override SpearTech.SPEARHITTYPE spearableType { get { return SpearTech.SPEARHITTYPE.COLLECTABLE; } }

    [SerializeField, HideIf("hasItemData"), Localized]
    public string displayName;

    [BoxGroup("Item Info")]
    [OnValueChanged("SetDisplayName")]
    public CollectableItemData item;

    [BoxGroup("Item Info")]
    public int amount = 1;
    [BoxGroup("Item Info")]
    public bool raycastToGround = false;
    [BoxGroup("Item Info")]
    public PlacementType placementType = PlacementType.Normal;

    [ReadOnly]
    public bool isInstantiated = false;

    /// <summary>
    /// Static, so it is shared by all items. Items are added in Start and QueueRaycast, and removed
    /// in TryRaycastItem once snapped or once raycastToGround is off.
    /// </summary>
    public static List<Item> waitingForRaycastList = new List<Item>();

    [BoxGroup("Item References")]
    public GameObject particle = null;
    [BoxGroup("Item References")]
    public Transform itemVfxTransform;
    [BoxGroup("Item References")]
    public MeshRenderer itemMR = null;
    [BoxGroup("Item References")]
    public GameObject VFXSand = null;
    [BoxGroup("Item References")]
    public GameObject VFXUnderwater = null;
    [BoxGroup("Item References")]
    public EnemyStats overrideFishingMinigameStats;
    public ParticleSystem overrideRarityParticle;

    [HideInInspector] public bool hasParticle = false;

    public Sprite overrideIcon;

    public bool hideNotification = false;
    #endregion
    #region Main Functions

    public override void Awake()
    {
        base.Awake();
        // GetComponentsInChildren includes the object's own colliders. Only when none exist
        // anywhere is a BoxCollider added, so the item always has a physical collider.
        Collider[] childColliders = GetComponentsInChildren<Collider>();

        if (childColliders.Length > 0)
            _physicalColliders = childColliders;
        else
        {
            Collider col = GetComponent<Collider>();

            if (col == null)
                gameObject.AddComponent<BoxCollider>();

            _physicalColliders = new Collider[] { GetComponent<Collider>() };

        }
        if (particle != null)
            particle.SetActive(true);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        AddToSpearTargetableList();
        // Runs as a coroutine because loading has to wait for the save file to exist.
        StartCoroutine(LoadFromSave());
    }

    public override void OnDisable()
    {
        base.OnDisable();
        RemoveFromSpearTargetableList();
    }

    public IEnumerator LoadFromSave()
    {
        if (gameObject == null) yield break;

        yield return new WaitUntil(() => CrabFile.current != null);

        save = GetComponent<SaveStateKillableEntity>();

        if (save == null)
        {
            save = gameObject.AddComponent<SaveStateKillableEntity>();
        }

        if (hasItemData)
        {
            // A map item the inventory already holds is removed.
            if (item is CollectableItemData e && e.isMap && CrabFile.current.inventoryData.HasItem(e))
            {
                Destroy();
            }

            // The save says this item was already collected.
            if (save.entityInactive)
             {
                Destroy();
             }
             else if(item.max > 0)
             {
                InventoryData.InventorySlot obtained = CrabFile.current.inventoryData[item];

                if (obtained != null)
                {
                    if (obtained.amount >= item.max)
                    {
                        Destroy();
                    }
                }
             }
        }
    }

    public override void Start()
    {
        if (!gameObject.activeInHierarchy) return;
        save.position = transform.position;
        save.eulers = transform.eulerAngles;

        //Check for incorrect item placement in the level, destroyed platforms, etc.
        if (hasItemData && (transform.position.y <= -300f || placedOnDestructibleLedge))
        {
            isInstantiated = false;
            Destroy();
            return;
        }
        // Normal items are removed in water. Underwater items are removed in caves. Underground
        // items are removed anywhere outside a cave.
        switch (placementType)
        {
            case PlacementType.Normal:
                if (inWater)
                {
                    isInstantiated = false;
                    Destroy();
                }
                break;

            case PlacementType.Underwater:
                if (inCave)
                {
                    isInstantiated = false;
                    Destroy();
                }
                break;

            case PlacementType.Underground:
                if (!inCave)
                {
                    isInstantiated = false;
                    Destroy();
                }
                break;
        }

        base.Start();
        SpawnParticles();

        // Recipes never snap to the ground.
        if (hasItemData && item.isRecipe)
        {
            raycastToGround = false;
            return;
        }

        if (raycastToGround)
        {
            Item.waitingForRaycastList.Add(this);
            QueueRaycast();
        }
    }
    #region Particles

    public virtual void SpawnParticles()
    {
        // Guards against spawning a second particle instance. DisableParticles clears the flag.
        if (hasParticle)
            return;

        if (particle == null)
            particle = ItemPrefabs.main.GenericParticles;

        // The particle is spawned as a child. Its prefab's local offset is scaled by the item's y
        // scale, so an offset of (0, 0.5, 0) at scale y 2 places it one unit up.
        particle = Instantiate(particle, transform.position + (particle.transform.localPosition * transform.localScale.y), transform.rotation, transform);

        // The cave check comes first, so an item in both a cave and the ocean gets scale 3.
        if (inCave)
            particle.transform.localScale = new Vector3(3f, 3f, 3f);
        else if (inOcean)
            particle.transform.localScale = new Vector3(2.25f, 2.25f, 2.25f);
        else
            particle.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        hasParticle = true;
    }

    public void DisableParticles()
    {
        if (particle != null)
            particle.SetActive(false);
        hasParticle = false;
    }
    #endregion

    public virtual int GetRarity()
    {
        // Reads the rarity enum from item data, so it needs item to be set.
        return (int)item.rarity;
    }

    public void QueueRaycast()
    {
        // Unity's overloaded equality makes "this == null" true once the object has been
        // destroyed.
        if (this == null || gameObject == null || !gameObject.activeInHierarchy) return;

        if (transform.position.y <= float.MinValue || (placedOnDestructibleLedge && !inCave))
        {
            Destroy();
            return;
        }

        if (placementType == PlacementType.Underground) return;

        EnvironmentAnchoring e = GetComponent<EnvironmentAnchoring>();

        // An EnvironmentAnchoring component does its own grounding, so the ItemManager queue is
        // skipped.
        if (e != null)
        {
            e.RaycastToGround();
            return;
        }

        if (!waitingForRaycastList.Contains(this))
            waitingForRaycastList.Add(this);

        ItemManager.main.RaycastToItem(this);
    }

    public static void TryRaycastItem(Item item)
    {
        if (item == null || item.gameObject == null) return;

        if (!item.raycastToGround)
        {
            if (waitingForRaycastList.Contains(item))
                waitingForRaycastList.Remove(item);

            return;
        }

        if (item.placedOnDestructibleLedge)
        {
            item.Destroy();
            return;
        }

        if (!item.gameObject.activeInHierarchy || item.placementType == PlacementType.Underground) return;

        // Each layer index is shifted into one bit, and the six bits are ORed into a single mask.
        int layerMask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Pillar") | 1 << LayerMask.NameToLayer("Platform") | 1 << LayerMask.NameToLayer("EnvironmentSmall") | 1 << LayerMask.NameToLayer("Iceberg") | 1 << LayerMask.NameToLayer("EnvironmentDestructible");

        RaycastHit hit;
        // Starts one unit above the pivot and searches 5 units down, so it reaches ground up to 4
        // units below. Only y changes; x and z stay.
        if (Physics.Raycast(item.transform.position + Vector3.up * 1f, Vector3.down, out hit, 5f, layerMask, QueryTriggerInteraction.Ignore))
        {
            Vector3 pos = item.transform.position;
            pos.y = hit.point.y;
            item.transform.position = pos;
            if (waitingForRaycastList.Contains(item))
                waitingForRaycastList.Remove(item);
            return;
        }

        // Gives up only when ItemManager has recorded an attempt time and raycastDestroySelf is
        // on. For example, an attempt recorded at time 10 with raycastUntilTime 5 means a failed
        // try after time 15 destroys the item. Otherwise the item stays listed.
        if (ItemManager.raycastAttempts.ContainsKey(item) && Time.time - ItemManager.raycastAttempts[item] > ItemManager.main.raycastUntilTime && ItemManager.main.raycastDestroySelf)
            item.Destroy();
    }
    #region Colliding Functions

    public override void Interact()
    {
        if (!currentlyInteractable)
            return;

        if (hasItemData)
            AudioManager.PlayOneShot(item.isFood ? "PlayerEat" : "PlayerPickup", gameObject);

        ObtainItem();
    }

    public void PickupVisually(float visualDelay = 0f)
    {
        StartCoroutine(DelayedPickupRoutine(visualDelay));
    }

    public virtual IEnumerator DelayedPickupRoutine(float visualDelay)
    {
        // The animation starts immediately, and the item is obtained only after visualDelay
        // seconds.
        PlayPickupAnimation();
        yield return new WaitForSeconds(visualDelay);
        ObtainItem();
        Destroy();
    }

    public override float GetFishingSuccessTime()
    {
        // Rarity-0 items get a longer window: 1.5 times for HedgeHop, 1.2 times otherwise. A base
        // of 2 seconds becomes 3 or 2.4.
        if (hasItemData && item.rarity == 0)
        {
            if (item is AdaptationCollectable a && a.baseData == Adaptation.HedgeHop)
                return fishingMinigameStats.behavior.secondsUntilYouCanClickFish * 1.5f;
            return fishingMinigameStats.behavior.secondsUntilYouCanClickFish * 1.2f;
        }
        return fishingMinigameStats.behavior.secondsUntilYouCanClickFish;
    }

    public override Vector3 GetCenter()
    {
        return itemMR.bounds.center;
    }

    public virtual void PlayPickupAnimation()
    {
        StartCoroutine(Player.instance.ItemPickupRoutine(gameObject));
    }

    public virtual void Destroy()
    {
        Destroy(gameObject);
    }

    public virtual void ObtainItem()
    {
        // onInteract is read into a local before the object is destroyed.
        UnityEvent completedAction = onInteract;

        if(!hideNotification)
        {
            // With a HUD, the HUD notification plays. Without one, a notification prefab is
            // spawned under the player's camera holder.
            switch (GUIManager.instance.HUD != null)
            {
                case true:
                    GUIManager.instance.HUD.itemNotification.Play(DisplayName, hasItemData && item.isStowaway, hasItemData ? item.icon : overrideIcon, "", amount);
                    break;

                default:
                    Instantiate(ItemPrefabs.main.ItemCollectedNotification, Player.instance.cameraParentHolder);
                    break;
            }
        }

        if (hasItemData)
            CrabFile.current.inventoryData.AdjustAmount(item, amount);
        completedAction?.Invoke();

        // Unity's Destroy takes effect at the end of the frame, so the save update below still
        // runs.
        Destroy();

        if (save != null)
        {
            // Destroy underlysing entity from save file as its no longer relevant
            save.entityInactive = true;
        }
    }

    public void AddToSpearTargetableList()
    {
        // Registered in OnEnable and removed in OnDisable, so SpearTech.allTargetable tracks
        // enabled items.
        SpearTech.allTargetable.Add(this);
    }

    public void RemoveFromSpearTargetableList()
    {
        SpearTech.allTargetable.Remove(this);
    }

    public bool CurrentlySpearable()
    {
        return currentlySpearable;
    }
    #endregion
    #endregion

    /// <summary>
    /// Start uses this to decide where an item may stay: Normal means out of water, Underwater
    /// means out of caves, Underground means inside a cave.
    /// </summary>
    public enum PlacementType
    {
        Normal = 0,
        Underwater = 1,
        Underground = 2,
    }
}
