using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;
using FMODUnity;

public partial class StaticHitbox : MonoBehaviour
{
	/// <summary>
	/// Every enabled hitbox is appended here in OnEnable and taken out in OnDisable. Each enable
	/// must pair with a disable, or the list holds this hitbox twice.
	/// </summary>
	public static LinkedList<StaticHitbox> ActiveStaticHitboxes = new LinkedList<StaticHitbox>();

	// Fixed hitbox data
	public const int LAYER = 13;	// friendly hitbox, not hazard layer, because we reset layer in code

	/// <summary>
	/// Maps each entity to the Time.time of its latest hit. CacheHitEntity writes it; HasHit and
	/// UpdateCachedHits read it.
	/// </summary>
	public Dictionary<Entity, float> hitEntities = new Dictionary<Entity, float>();

	[HideInInspector] public new Collider collider;
	/// <summary>
	/// The entity lookup runs once. A null result stays cached until LinkEntity fills _e.
	/// </summary>
	public bool _hasCheckedEntityRef;
	public bool _entityRefIsNull;

	[ReadOnly] [SerializeField] public Entity _e;

	public bool isGrab;

	public bool canHitFriendlies;

	public bool requireRaycastFromOrigin;

	[BoxGroup("Stats")]
	public HitEvent.DAMAGETYPE damageType = HitEvent.DAMAGETYPE.NONE;

	public bool isPersistentHitbox;

	[ShowIf(nameof(isPersistentHitbox))]
	public float timeBetweenHits = 1;

	[ShowIf(nameof(isPersistentHitbox))]
	public bool onlyPersistentIfBlocked;

	[BoxGroup("Poise")]
	[SerializeField]
	public bool overridePoiseDamage;

	[BoxGroup("Poise")]
	[ShowIf(nameof(overridePoiseDamage))]
	[SerializeField]
	public float poiseDamageOverride;

	[BoxGroup("Poise")]
	public bool cannotPoiseBreak;

	[BoxGroup("Juice")]
	public string impactSoundOverride = "";


	[SerializeField]
	[HideIf(EConditionOperator.Or, nameof(isGrab), nameof(useHitboxData))]
	[BoxGroup("DataStats")]
	public float damage;

	[SerializeField]
	[HideIf(EConditionOperator.Or, nameof(isGrab), nameof(useHitboxData))]
	[BoxGroup("DataStats")]
	public float knockback = 1;

	[SerializeField]
	[HideIf(EConditionOperator.Or, nameof(isGrab), nameof(useHitboxData))]
	[BoxGroup("DataStats")]
	public float knockbackY;

	[HideIf(EConditionOperator.Or, nameof(isGrab), nameof(useHitboxData))]
	[BoxGroup("DataStats")]
	public HITWEIGHT hitWeight;

	[BoxGroup("HitboxData")]
	public bool useHitboxData;

	[ShowIf(nameof(useHitboxData))]
	[BoxGroup("HitboxData")]
	public int hitboxDataIndex;

	[BoxGroup("HitboxData")]
	[EnumFlags]
	public HitboxTag hitboxTag;

	[BoxGroup("Juice")]
	public bool skipHitPause;

	[BoxGroup("Juice")]
	public Entity overrideHitPauseReceiver;

	// Shell-team entities the hitbox lends its effect to: an urchin's gravity well also pulls toward them
	public Entity statBonus, mobBonus, playerBonus;

	[BoxGroup("Knockback Settings")]
	public Vector3 knockbackDirectionOffset;

	[BoxGroup("Knockback Settings")]
	public float selfKnockback;

	[BoxGroup("Knockback Settings")]
	public bool selfKnockbackCancelsLunge;

	[BoxGroup("Stats")]
	public HitEvent.AFFLICTIONTYPE afflictionType = HitEvent.AFFLICTIONTYPE.NONE;

	[BoxGroup("Stats")]
	public float afflictionDamage;

	[BoxGroup("Stats")]
	public Transform setPlayerPositionTransform;

	[BoxGroup("Stats")]
	public bool ignoreParry;

	[BoxGroup("Stats")]
	public bool withstandParry;

	[BoxGroup("Stats")]
	public bool isCrushing;

	[BoxGroup("Stats")]
	public bool dontTakePoiseDamageIfParried;

	[BoxGroup("Stats")]
	public int bonusShellDamage;

	[ShowIf(nameof(isGrab))]
	public Transform grabTransform;

	[ShowIf(nameof(isGrab))]
	public Transform grabCameraTransform;

	[ShowIf(nameof(isGrab))]
	public bool dealGrabDamageOnStart;

	[ShowIf(nameof(isGrab))]
	public bool canGrabShells;

	public bool activateWhenStunned;

	[SerializeField]
	[ReadOnly]
	public bool _hitboxEnabled;

	[BoxGroup("Juice")]
	public ParticleSystem vfx;

	[BoxGroup("Juice")]
	public Animator anim;

	[BoxGroup("Juice")]
	public string animToPlay;

	public bool initialized;

	[BoxGroup("Knockback Settings")]
	[HideIf(nameof(knockbackFromEntityCenter))]
	public bool knockBackFromCenter;

	[BoxGroup("Knockback Settings")]
	public bool knockbackFromEntityCenter;

	[BoxGroup("Juice")]
	public float impactZoom;

	public bool DEBUGTRIGGERENTER = false;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasHit(Entity e)
	{
		return hitEntities.ContainsKey(e);
	}

	/// <summary>
	/// With useHitboxData, values come from the shared "Attack_Damage" table at hitboxDataIndex.
	/// Writes go to that same table, so every hitbox sharing the index sees them.
	/// </summary>
	public virtual float damageData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (useHitboxData)
			{
				return Datastore.Instance.GetInt("Attack_Damage").value[hitboxDataIndex];
			}

			return damage;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (useHitboxData)
			{
				// The table holds ints, so the value is truncated; setting 12.7 stores 12.
				Datastore.Instance.GetInt("Attack_Damage").value[hitboxDataIndex] = (int)value;
			}
			else
			{
				damage = value;
			}
		}
	}

	/// <summary>
	/// Same pattern as damageData, using the "Attack_Stock" float table.
	/// </summary>
	public float knockbackData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (useHitboxData)
			{
				return Datastore.Instance.GetFloat("Attack_Stock").value[hitboxDataIndex];
			}

			return knockback;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (useHitboxData)
			{
				Datastore.Instance.GetFloat("Attack_Stock").value[hitboxDataIndex] = value;
			}
			else
			{
				knockback = value;
			}
		}
	}

	public float knockbackYData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (useHitboxData)
			{
				return Datastore.Instance.GetFloat("Attack_KnockBackY").value[hitboxDataIndex];
			}

			return knockbackY;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (useHitboxData)
			{
				Datastore.Instance.GetFloat("Attack_KnockBackY").value[hitboxDataIndex] = value;
			}
			else
			{
				knockbackY = value;
			}
		}
	}

	public virtual HITWEIGHT hitWeightData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (useHitboxData)
			{
				// Hit weight is stored in the table as an int and cast back to the enum.
				return (HITWEIGHT)Datastore.Instance.GetInt("HitWeight").value[hitboxDataIndex];
			}
			
			return hitWeight;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (useHitboxData)
			{
				Datastore.Instance.GetInt("HitWeight").value[hitboxDataIndex] = (int)value;
			}
			else
			{
				hitWeight = value;
			}
		}
	}

	public float scaledDamage
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (Player.instance != null)
			{
				return damageData;
			}
			else
			{
				return damageData;
			}
		}
	}

	public float scaledKnockback
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return knockbackData;
		}
	}

	public virtual bool hitboxEnabled
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _hitboxEnabled;
		}
		// Enabling is refused while the owner is stunned (unless activateWhenStunned) or while its
		// parry flag is true. Disabling always gets past these checks.
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// can't enable if you're stunned, so don't, if activateWhenStunned
			if (value == true && !activateWhenStunned && entity != null && entity.stunned)
			{
				if (entity.stunned)
				{
					return;
				}
			}

			// A null dictionary key throws, so an owning entity must be found before the hitbox is
			// enabled.
			if (value == true && Entity.isParriedEvent.TryGetValue(entity, out bool isParrying))
			{
				// If we're parrying, don't allow the hitbox to be set active
				if (isParrying)
				{
					return;
				}
			}

			// hitbox has not changed
			if (value == _hitboxEnabled || collider == null)
			{
				return;
			}

			_hitboxEnabled = value;
			collider.enabled = value;
			
			// Disabling clears contacts so the next activation can hit the same entities again.
			if (!value)
			{
				// clear contacts
				Clear();
			}
			
			// An attached mesh is shown only while the hitbox is active.
			var g = GetComponent<MeshFilter>();
			if (g)
			{
				g.GetComponent<MeshRenderer>().enabled = value;
			}
		}
	}

	public Entity entity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Search order: the serialized _e first, then this object and its parents, then the
			// search again starting from the parent.
			if (!_hasCheckedEntityRef)
			{
				_hasCheckedEntityRef = true;

				if (_e == null)
				{
					_e = GetComponentInParent<Entity>();
				}

				if (_e == null)
				{
					_e = transform.parent?.GetComponentInParent<Entity>();
				}

				_entityRefIsNull = _e == null;
			}

			return _e;
		}
	}

	// Hide collider and mesh by default:
	// Since we only want to see them when it's active
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		InitCollider();
	}

	[Button("Init Collider", EButtonEnableMode.Always)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitCollider()
	{
		if (collider == null)
		{
			collider = GetComponent<Collider>();
		}

		if (collider != null)
		{
			collider.isTrigger = true;
			hitboxEnabled = _hitboxEnabled;
		}

		// The layer is always forced to LAYER, whatever the scene or prefab set.
		gameObject.layer = LAYER;
		initialized = true;
	}

	[Button("Link Entity", EButtonEnableMode.Always)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void LinkEntity()
	{
		Entity e = GetComponentInParent<Entity>();
		if (e == null)
		{
			Transform parentGameobject = transform.parent;
			if (parentGameobject != null)
			{
				e = parentGameobject.GetComponentInParent<Entity>();
			}
		}
		
		LinkEntity(e);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void LinkEntity(Entity e)
	{
		if (_e == null)
		{
			_e = e;
		}

		if (_e == null)
		{
			Debug.LogWarning("Linking Hitbox to NULL Entity : " + name, gameObject);
		}  
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnEnable()
	{
		if (!initialized)
		{
			InitCollider();
		}

		// Awake has normally run InitCollider already; the initialized check only covers a hitbox
		// that was not initialized first.
		ActiveStaticHitboxes.AddLast(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		// GameObject always calls Disable when removed or destroyed.
		// Checking for null refrerences in order to remove us from the list
		if (this)
		{
			ActiveStaticHitboxes.Remove(this);
		}
	}

	public virtual Vector3 knockbackDirection
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return knockbackDirectionOffset;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			knockbackDirectionOffset = value;
		}
	}

	/// <summary>
	/// The target position is replaced by the owner's body position or transform position when
	/// those flags are set; knockbackFromEntityCenter wins if both are set.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual Vector3 GetKnockbackVector(Vector3 target)
	{
		if (knockBackFromCenter)
		{
			target = entity.body.position;
		}

		if (knockbackFromEntityCenter)
		{
			target = entity.transform.position;
		}
		
		Vector3 knockbackLocalOffset = transform.rotation * knockbackDirection;

		// for entity velocity based knockback direction, we want to still apply the directionoffset
		// e.g. grit's base unparried grab attack
		if (knockbackDirection == Vector3.zero)
		{
			// straight out from the entity by default, in the direction we're facing
			knockbackLocalOffset = transform.rotation * Vector3.right * (entity.transform.forward.x < 0 ? -1 : 1);
		}
		

		// Example: hitbox at the origin with no rotation, target at (2,0,0), zero offset, facing
		// +x. The local offset is (1,0,0), which gives (-3,0,0).
		Vector3 kbDirection = -(target - transform.position + knockbackLocalOffset);

		// Add in Y bias to make knockback always slightly in the air if we're horizontal
		// we don't want a low angle slap knocking the player into the ground
		if (kbDirection.y < 0.75f)
		{
			// The floor applies before ConfirmHit normalizes, so long horizontal vectors keep less
			// lift. (-3,0.75,0) normalizes to about (-0.97,0.24,0).
			kbDirection.y = Mathf.Max(kbDirection.y, 0.75f);
		}

		return kbDirection;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CacheEntityToAllHitboxes(Entity targetEntity)
	{
		foreach(var h in hitEntities)
		{
			h.Key.hitboxes.Add(this);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ConfirmHit(HitEvent e)
	{
		// Targets on a layer outside collider.includeLayers get no hit data at all. Layer 8, for
		// example, tests bit 256.
		if (((1 << e.target.gameObject.layer) & collider.includeLayers) == 0)
		{
			return;
		}

		// Only the direction comes from the vector; the length is always scaledKnockback.
		e.knockback = GetKnockbackVector(e.target.transform.position).normalized * scaledKnockback;
		e.knockbackY = knockbackYData;
		e.damage = scaledDamage;
		e.hitbox = this;
		e.hitboxTag = this.hitboxTag;
		e.knockbackFromPosition = knockBackFromCenter ? entity.body.position : entity.GetCenter();

		//	If this is a block event, then the knockback is reversed, so we add, instead of subtract, the knockbackDirection
		if (e.blocked)
		{
			// When blocked, the offset is added before rotating. Unblocked hits rotate first and
			// then subtract the unrotated offset.
			e.knockbackDirection = transform.rotation * (e.knockbackDirection + knockbackDirection);
			// Reverse hitweight for shield counters
			
			if (e.isCounterBack)
			{
				// A shield counter doubles poise damage, keeps the full hit weight, consumes the
				// counter flag and stops the attacker's body.
				e.poiseDamage = e.poiseDamage * 2f;
				e.hitWeight = hitWeightData;
				e.counterBack = false;
				entity.body.velocity = Vector3.zero;
			}
			else
			{
				// Weight steps down one enum value, floored at 0: 2 becomes 1, and 0 stays 0.
				e.hitWeight = (HITWEIGHT)Mathf.Max((int)hitWeightData - 1, 0);
			}

			// Marks a blocked hit that would have been lethal; damage is not reduced here.
			if (e.damage >= e.target.currentHealth)
			{
				e.deathblocked = true;
			}
		}
		else
		{
			e.knockbackDirection = (transform.rotation * e.knockbackDirection) - knockbackDirection;
			e.hitWeight = hitWeightData;
			Player p = e.target as Player;

			if (p != null)
			{
				// A lethal hit on a blocking player is flagged and buys 0.15 s of invincibility
				// plus a short pause.
				if (e.damage >= e.target.currentHealth && p.blocking)
				{
					e.deathblocked = true;

					p.blocking = true;
					p.MakeInvincible(0.15f);
					e.freezePlayer = false;
					TimeController.RequestPause(0.15f);
					TimeController.RequestFrameOfPause(4 * Time.fixedDeltaTime);

				}
				// Players take 60% poise damage and 15% knockback here; knockback 10 becomes 1.5.
				e.poiseDamage *= 0.6f;

				e.knockback *= 0.15f;
				e.knockbackY *= 0.15f;

				// Make sure they're facing the source of the hitbox
				p.transform.forward = (e.hitbox.transform.position - p.transform.position).XZ().normalized;
			}
			else
			{
				e.poiseDamage *= 0.5f;
			}

			// Only players subtract defence, so damage can drop to zero or below. Example: 10
			// damage against def 3 leaves 7.
			e.damage -= p != null ? p.def : 0;

			if (e.damage > 0)
			{
				// This adds to the hitbox owner's counter, not the target's, and only for positive
				// damage.
				entity.damageTakenThisTimeout = e.damage + entity.damageTakenThisTimeout;
			}
		}

		// Applied after both branches, so it replaces the multiplied poise values.
		if (overridePoiseDamage)
		{
			e.poiseDamage = poiseDamageOverride;
		}

		if (e.counterBack && e.hitWeight < HITWEIGHT.KNOCKBACK && e.target is Player)
		{
			// The player should not be receiving a counter back unless they are grabbed
			Debug.LogWarning("Player received a counterback while not grabbed");
			e.counterBack = false;
			// counterback vector is x1 knockback, x1 right
			e.knockbackDirection = transform.right;
		}

		e.cannotPoiseBreak = cannotPoiseBreak;
		e.impactZoom = impactZoom;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CacheHitEntity(Entity e)
	{
		// add this entity to list of entities this hitbox has hit recently
		if (!hitEntities.ContainsKey(e)) {
			// The entity's list gets this hitbox only once; later hits just refresh the timestamp.
			e.hitboxes.Add(this);
		}
		hitEntities[e] = Time.time;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateAllStaticHitboxes()
	{
		LinkedListNode<StaticHitbox> staticHitbox = ActiveStaticHitboxes.First;

		while (staticHitbox != null)
		{
			staticHitbox.Value.UpdateCachedHits();
			staticHitbox = staticHitbox.Next;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateCachedHits()
	{
		foreach (var kvp in hitEntities)
		{
			// The window is 1 / timeBetweenHits seconds: 1 gives 1 s and 4 gives 0.25 s. At 0 it
			// is infinite, so nothing expires. Only the entity side is unlinked; the hitEntities
			// entry stays.
			if (Time.time > kvp.Value + 1 / timeBetweenHits)
			{
				kvp.Key.hitboxes.Remove(this);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ActivateGrab(Entity grabbedEntity, bool forceStealShell = false)
	{
		if (grabTransform != null)
		{		
			grabbedEntity.GetGrabbed(grabTransform, grabCameraTransform);
		}

		if (grabCameraTransform != null)
		{
			(grabbedEntity as Player)?.cameraController.AdjustYOffset(grabCameraTransform.position.y);
		}

		// 82 fixed steps; at a 0.02 s step that is 1.64 s.
		grabbedEntity.EnterHitPause(82.0f * Time.fixedDeltaTime);

		// Do nothing if the grabbed entity is not a player
		if (!grabbedEntity.GetType().IsAssignableFrom(typeof(Player)))
		{
			// This path runs when the runtime type is not Player or a type Player derives from, so
			// a Player subclass is released here too.
			grabbedEntity.onRelease?.Invoke(Vector3.right);
			return;
		}

		bool shellHit = false;
		Vector3 grabDirection = Vector3.right;
		HitEvent grabHit = new HitEvent(this);
		grabHit.knockback = GetKnockbackVector(grabbedEntity.transform.position).normalized * knockback; // Base damage with which to apply shell calculations
		grabHit.damage = scaledDamage;
		grabHit.knockbackFromPosition = knockBackFromCenter ? entity.body.position : entity.GetCenter();
		bool isPlayerCutscene = grabbedEntity is Player player && player.isInCutscene;
		// Shell stealing needs a shell, no active cutscene, and canGrabShells or forceStealShell.
		if ((grabbedEntity as Player)?.shell != null && (!isPlayerCutscene && (this.canGrabShells || forceStealShell)))
		{
			// shell health decrimented when enemy does grab move

			shellHit = true;
			// steal player shell sequence started
			// enemy should not just "steal" the player's shell, and face them around in a circle
			// player is shellbroken, not actually "hit"
			grabDirection = (grabbedEntity.transform.position - transform.position).x >= 0 ? Vector3.right : Vector3.left;
			// first do a first bogus hit to destroy the player's existing max shell health
			HitEvent shellHitKillHealth = new HitEvent(grabHit)
			{
				// uncancelable kill
				damage = grabbedEntity.health,
				poiseDamage = poiseDamageOverride,
				hitWeight = HITWEIGHT.STUNNED,
				requireFDirectionCheck = false,
				knockbackDirection = grabDirection
			};
			// Order matters: the kill event lowers health first, and the grab damage is then read
			// from what is left. Health 40 with bonusShellDamage 5 gives 15.
			grabbedEntity.RegisterHitEvent(shellHitKillHealth);
			// then do proper grab hit with the new max shell health, by adding half the max health, subtracting the shell damage multiplier bonus
			grabHit.damage = (grabbedEntity.currentHealth / 2) - bonusShellDamage;
			grabHit.knockback = GetKnockbackVector(grabbedEntity.transform.position).normalized * knockback;
			grabHit.poiseDamage = 0;
			grabHit.hitWeight = HITWEIGHT.GRABBED;
			grabHit.knockbackDirection = grabDirection;
			grabbedEntity.RegisterHitEvent(grabHit);

			// The stun and the shell's death come only after the grab hit is registered.
			grabbedEntity.GetStunned(grabHit);
			((Player)grabbedEntity).shell.Die(grabHit);
		}
		else
		{
			grabHit.target = grabbedEntity;
			grabHit.poiseDamage = 0;
			// A plain grab deals the target's whole current health.
			grabHit.damage = grabbedEntity.currentHealth;
			grabHit.hitWeight = HITWEIGHT.GRABBED;
			grabDirection = (grabbedEntity.transform.position - transform.position).x >= 0 ? Vector3.right : Vector3.left;
			// Blends the side with the hitbox's right. If they cancel, e.g. left plus a right of
			// (1,0,0), the direction is zero.
			grabDirection = (grabDirection + transform.right).normalized;

			// normal grab health decrimented
			grabHit.knockbackDirection = grabDirection;
			grabbedEntity.RegisterHitEvent(grabHit);
		}


		if (grabbedEntity is Player player2)
		{
			// The owner's Character, if any, takes over the grab.
			entity.GetComponent<Character>()?.GrabEntity(player2, grabTransform, grabCameraTransform);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnTriggerEnter(Collider coll)
	{
		// Player's counter hitboxes have been disabled
		if (coll.gameObject.layer == LayerMask.NameToLayer("Disabled_Hitbox"))
		{
			// NameToLayer returns -1 when the layer is undefined, so this check never matches
			// then.
			this.hitboxEnabled = false;
			return;
		}

		// Check for stunned states 
		if (!activateWhenStunned && entity != null && entity.stunned)
		{
			if (entity.stunned)
			{
				this.hitboxEnabled = false;
				return;
			}
		}

		// Disable hitbox when parried
		if (!ignoreParry && Entity.isParriedEvent.ContainsKey(entity) && !withstandParry)
		{
			if (Entity.isParriedEvent[entity])
			{
				hitboxEnabled = false;
				return;
			}
		}

		// The stun and parry checks above run before this return, so grab hitboxes get disabled by
		// them too.
		if (isGrab) return;

		if (coll == null || coll.gameObject == gameObject)
		{
			return;
		}
		Player player = coll.GetComponent<Player>();

		// With canHitFriendlies, non-players are skipped. Because of short-circuiting, player is
		// never dereferenced when it is null.
		if (
			(canHitFriendlies && player == null)
	        || (canHitFriendlies && !player.unparrionable) 
			|| (!isPersistentHitbox && player != null && hitEntities.ContainsKey(player))
           )
		{
			return;
		}

		Entity e = coll.GetComponentInParent<Entity>();
		if (e != null)
		{
			if (!isGrab)
			{
				// can't "hit" already-dead enemies, just kick or grab them
				if (isPersistentHitbox && e.dead) return;

				// RegisterHit only runs for a vulnerable entity that has not been hit yet.
				bool hitSuccess = !e.invulnerable && !HasHit(e) && RegisterHit(e);

				// The persistent timestamp advances at most once per 1 / timeBetweenHits seconds.
				if (hitSuccess && isPersistentHitbox && Time.time > e.timeOfLastPersistentHit + 1 / timeBetweenHits)
				{
					e.timeOfLastPersistentHit = Time.time;
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayFX()
	{
		if (vfx)
		{
			vfx.Play();
		}
		
		if (anim)
		{
			anim.Play(animToPlay);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool CanHit(Entity otherEntity)
	{
		// check hitspark throttle:
		// enabled, and precisely the right frame we're expected to frame_counter == 1, which we expect to be HitEvent
		if (DEBUGTRIGGERENTER)
		{
			Debug.Log(Time.frameCount + " test1"
			          + " " + "Hitspark"
			          + " " + (Time.timeScale == 0.0f)
			          + " " + Time.frameCount);
		}

		// While time is frozen, an entity already in hitEntities cannot be hit again.
		if (Time.timeScale == 0.0f
		    && hitEntities.ContainsKey(otherEntity))
		{
			return false;
		}

		// process hitside and set hitter and receiver entities
		if (!ProcessHitterAndReceiverEntities(otherEntity)) return false;

		// Always count Damagers. Only count Collider Revenge and Consumable Hit Data's ridiculous damage outputs
		bool validCheck = hitType == HitEvent.HITTYPE.HITTER 
		                  || otherEntity is Player player && (player.wasStartedInCollider || player.damagedByConsumableHitData);

		// Besides hitters, only players flagged as started in a collider or damaged by consumable
		// hit data count.
		return validCheck;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetPoiseDamage()
	{
		Player p = entity as Player;

		if (p == null)
		{
			return 0;
		}

		// A non-player owner deals 0. A super-poised owner uses the multiplier from
		// Player.instance; otherwise the poise fraction applies, e.g. 30 of 60 gives 0.5.
		return p.isSuperPoised ? Player.instance.poisePlushieDamageMultiplier : p.poise / p.maxPoise;
	}
}
