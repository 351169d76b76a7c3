/*
 * Drives the player's on-screen character from the state of its Player: animator parameters and
 * triggers, particles, FMOD footstep audio, costume parts, spawned props and ragdoll. Start reads
 * the active save's character data to show the held item and egg and to dress every costume slot.
 * ManagedUpdate then runs each frame to keep run particles, climbing rate, blinking and held-item
 * visibility in step with the player. Most public methods are short hooks that set
 * player.attackData flags, add or remove status effects, or spawn effects, while coroutines run
 * timed sequences such as blinking, ragdolling and fork or map acquisition. Nearly everything
 * reads player, anim and aggravation, so player must be assigned before any non-puppet hook runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rewired;
using Random = UnityEngine.Random;
using DG.Tweening;
using FMODUnity;
using static Popcron.Debugger;
using NaughtyAttributes;
using Cinemachine;
using UnityEngine.Animations.Rigging;
using Object = UnityEngine.Object;

public class PlayerView : EntityView
{
	public const string playerPositionString = "PlayerPosition";
	public const string climbingPositionString = "ClimbingPosition";
	public const string climbingPinchString = "ClimbingPinch";
	public const string blinkString = "Blink";

	public bool plunging;
	public Player _player;
	public Transform hackSackMesh;
	public EyeTracker eyeTracker;
	public float eyeTransformClamp;
	public RagdollCollider ragdollCollider;
	public ParticleSystem rollFire;
	public Transform rollFireTF;
	[SerializeField]
	public GameObject egg;
	[SerializeField]
	public GameObject heldItem;
	public Item eggPrefab;
	public RuntimeAnimatorController forklessController;
	public RuntimeAnimatorController standardController;
	public RuntimeAnimatorController deadController;

	public MeshFilter forkMF;
	public MeshRenderer forkMR;
	public Mesh[] forkMeshes;
	public Material[] forkMats;

	public bool isPuppet;
	public Transform wavebreakerCamera;
	[Obsolete("CameraController has its own dispatchCamera now"), HideInInspector]
	public Transform dispatchCamera;
	public Animator aggravation;
	public GameObject dropShadow;
	public bool hasInited;

	public GameObject bubbleBulletArm;
	public ParticleSystem grabPerilParticle;
	public ParticleSystem crushPerilParticle;
	public ParticleSystem zapPerilParticle;
	public StudioEventEmitter footstepEmitter;
	public ParticleSystem footstepsRunParticle;
	public ParticleSystem swimmingParticle;
	
	public SkinnedMeshRenderer _meshRenderer;

    public SkinnedMeshRenderer meshRenderer
    {
        get { return _meshRenderer; }
        set { _meshRenderer = value; }
    }

	public float climbingT;
	public Transform grabbedForkCameraTransform;
	public Transform keyItemCameraTransform;
	public CostumeHelper costumehelper;
	/// <summary>
	/// Cached from footstepsRunParticle in Awake; ManagedUpdate turns emission on and off through
	/// this module handle rather than stopping the system.
	/// </summary>
	public ParticleSystem.EmissionModule emissionModule;
	public float lastPlayedFootstep;
	public ParticleSystem footstepPoof;
	public int groundMaterial;
	
	public Rigidbody[] ragdollBodies;
	[BoxGroup("Ragdoll")]
	public Rigidbody fork;
	[BoxGroup("Ragdoll")]
	public Ragdoll ragdoll;

	/// <summary>
	/// Zero when no player is assigned; StairDetector compares this direction against its own
	/// facing.
	/// </summary>
	public Vector3 aproach { get { return player != null ? player.InputDirection : Vector3.zero; } }
	public string filename;

	// Shell abilities (TechHolder): the indicator shown while one is readied, the decoy spin
	public GameObject abilityIndicator;
	public Transform nextPos;
	public float additionalSneakTilt, rotationalVelocity, targetAngle, spinDir;
	/// <summary>
	/// Never zero-length: falls back to the view's forward when there is no input.
	/// </summary>
	public Vector3 lastMoveDir { get { return aproach != Vector3.zero ? aproach.normalized : transform.forward; } }

	/// <summary>
	/// Speed is reset to 1 before the 0.1 s fixed-time crossfade so an animator left slowed or
	/// paused does not freeze the new state.
	/// </summary>
	public void OverrideAbilityAnims(string state)
	{
		anim.speed = 1f;
		anim.CrossFadeInFixedTime(state, 0.1f);
	}

	public void OverrideAbilityMotion(string motion)
	{
		anim.SetTrigger(motion);
	}

	/// <summary>
	/// Ends an ability override: restores normal speed and fires the AbilityDone trigger.
	/// </summary>
	public void AndDone()
	{
		anim.speed = 1f;
		anim.SetTrigger("AbilityDone");
	}

	public Player player
	{
		get
		{
			return _player;
		}

		set
		{
			_player = value;
		}
	}

	/// <summary>
	/// Every Rig under this object gets the same weight of 0.773. footstepsRunParticle must be
	/// assigned, since its emission module is read here.
	/// </summary>
	public override void Awake()
	{
		if (isPuppet) GetComponentInParent<FormationFollow>();

		costumehelper = GetComponent<CostumeHelper>();
		if(eyeTracker != null)
			eyeTracker.Awake();

        var rigs = GetComponentsInChildren<Rig>();
        for (int i = 0; i < rigs.Length; i++)
        {
            rigs[i].weight = 0.773f;
        }
		emissionModule = footstepsRunParticle.emission;
	}

	public void OnEnable()
	{
	}

	/// <summary>
	/// Puppets stop right after base.Start and keep no mesh renderer or costume. A non-puppet also
	/// stops silently when there is no CharDataManager or no character data, leaving the costume
	/// undressed.
	/// </summary>
	public override void Start()
	{
		base.Start();
		if (isPuppet) return;

		_meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		//import settings that were defined in the player's CharData
		if (CharDataManager.instance == null) return;
		if (CharDataManager.instance.CharData() == null) return;

		CharData data = CharDataManager.instance.CharData();

		filename = CharDataManager.instance.activeFilename;

		// Inventory slot 0 drives the held item and slot 2 the egg; in both, only the value 1
		// means shown.
		SetItemActive(data.inventory[0]);
		SetEggActive(data.inventory[2]);

		// Each costume slot is looked up by the save filename plus a one-letter suffix, so
		// filename "save1" asks for hat "save1h" and cowl "save1c".
		costumehelper.SetHat(filename + "h");
		costumehelper.SetMouthpiece(filename + "t");
		costumehelper.SetCowl(filename + "c");
		costumehelper.SetUpperface(filename + "u");
		costumehelper.SetLowerface(filename + "k");
		costumehelper.SetHornR(filename + "x");
		costumehelper.SetHornL(filename + "y");
		costumehelper.SetMain(filename + "d");
		costumehelper.SetAccessory(filename + "a");
		costumehelper.SetWeaponBack(filename + "A");
		costumehelper.SetShield(filename + "s");
		costumehelper.SetWeaponHand(filename + "p");
		costumehelper.SetHands(filename + "v");
		costumehelper.SetFeet(filename + "f");		
		costumehelper.SetLeftArm(filename + "g");
		costumehelper.SetRightArm(filename + "w");
		costumehelper.SetHooves(filename + "e");
		costumehelper.SetTail(filename + "o");
		costumehelper.SetLeftWing(filename + "i");
		costumehelper.SetRightWing(filename + "j");
		costumehelper.SetBody(filename + "b");
		costumehelper.SetPelvis(filename + "l");

		//turning wing rigbuilder off because it was causing problems
		foreach (var item in FindObjectsOfType<WingDetector>()) item.enabled = false;

        // Reads player, so player must already be set when Start runs.
        costumehelper.SetHuntersGarb(player.huntersGarb);
        costumehelper.SetBladeTamerGarb(player.bladeTamerGarb);
    }

	/// <summary>
	/// forkType indexes both forkMeshes and forkMats, so it must be a valid index into each.
	/// </summary>
	public void UpdateFork()
	{
		forkMF.mesh = forkMeshes[player.forkType];
		forkMF.GetComponent<MeshRenderer>().materials[0] = forkMR.material = forkMats[player.forkType];
    }

	/// <summary>
	/// Grants the status bundle under this view's name as source. CanEndEmoteFalse below removes
	/// only canendemote, dash and parry from it.
	/// </summary>
	public void CanEndEmoteTrue()
	{
		var data = PlayerCombatData.GetData(player);
		data.canEndEmote = true;
		player.ReceiveStatusEffect(name, new StatusEffect("blockhit, dash, nodmg, emote, canendemote, parry"));
	}

	public void CanEndEmoteFalse()
	{
		var data = PlayerCombatData.GetData(player);
		data.canEndEmote = false;
		player.RemoveStatusEffect("canendemote");
		player.RemoveStatusEffect("dash");
		player.RemoveStatusEffect("parry");
	}

	/// <summary>
	/// With no held model yet, this starts the first-fork acquisition at the closest target, or at
	/// the player when there is none. Otherwise the model shows only for active == 1.
	/// </summary>
	public void SetItemActive(int active)
    {
		if(heldItem == null)
        {
			var closest = Jukebox.GetClosestTarget(player.transform);
			StartCoroutine(ObtainForkRoutine(true, closest != null ? closest.position : player.transform.position));
        }
        else
        {
			heldItem.SetActive(active == 1);
        }
    }

	public void SetEggActive(int active)
    {
		egg.SetActive(active == 1);
    }

	/// <summary>
	/// Spawns an egg, runs it through pick-up and handling, then drops it 2 units ahead of and 1
	/// unit above the view.
	/// </summary>
	public void SpawnDroppedEgg()
    {
		var tf = Instantiate(eggPrefab);
		Item droppedEgg = tf.GetComponentInParent<Item>();
		if (droppedEgg == null)
			return;

		droppedEgg.AttemptPickUp(player, true, false);
		droppedEgg.PickUp(player);
		var view = player.GetView();
		droppedEgg.Handle(player);
		droppedEgg.transform.position = view.transform.position + view.transform.forward * 2f + Vector3.up;
		// Lerp with 0.4 gives forward*1.8 + up*1.2, a short low arc.
		droppedEgg.GetComponent<Rigidbody>().velocity = Vector3.Lerp(view.transform.forward * 3f, Vector3.up * 3, 0.4f);

		droppedEgg.RemoveStatusEffect("nocombo");

		var closestTarget = Jukebox.GetClosestTarget(player.transform);

		// The pursuing target is always written, as null when nothing is near, so a previous
		// target never lingers.
		if(closestTarget != null)
			droppedEgg.customData["pursuing"] = closestTarget;
		else
			droppedEgg.customData["pursuing"] = null;
	}

	/// <summary>
	/// Drops the carried sack as a pooled copy with this view's rotation and scale and the same arc
	/// as the egg. It records the player as dropper, hides the carried mesh and makes the player
	/// untargetable and invisible.
	/// </summary>
	public void SpawnDroppedHackysack()
	{
		var newSack = PoolManager.instance.InstantiateFromPool(hackSackMesh.gameObject, player.transform.position, transform.rotation).transform;
		newSack.localScale = transform.localScale;
		newSack.GetComponent<Rigidbody>().velocity = Vector3.Lerp(transform.forward * 3f, Vector3.up * 3, 0.4f);

		var struggler = newSack.GetComponent<StruggleItem>();
		struggler.customData["dropped"] = player;
		struggler.customData["dropJunkyard"] = false;

		hackSackMesh.gameObject.SetActive(false);
		player.ReceiveStatusEffect("notarget, invisible");
        player.hasHackysack = false;
        player.CancelCorruptionChange();

		// The mesh hides one frame-length (1/60 s) later and reappears at 0.75 s, so it blinks out
		// for about 0.73 s.
		Invoke(nameof(TurnInvisible), 1f / 60);
		Invoke(nameof(TurnVisible), 0.75f);
	}

	public void MakeInvincible(float time)
    {
		player.ReceiveStatusEffect(gameObject, new StatusEffect("inv", time));
    }

	public void TurnInvisible()
    {
		meshRenderer.enabled = false;
    }

	public void TurnVisible()
	{
		meshRenderer.enabled = true;
	}

	/// <summary>
	/// Stamps the dodge attempt time and opens a 0.2 s window of dodge and guard invulnerability
	/// plus parry charging.
	/// </summary>
	public void AllowTechRoll()
    {
		player.audioBoldnessData.lastDodgeAttemptTime = Time.time;
        player.ReceiveStatusEffect(name, new StatusEffect("dodgeinvuln, guardinvuln, canchargeparry", 0.2f, false));
	}

	public void OnDestroy()
	{
	}

	public override void ManagedUpdate()
	{
		// Returns before base.ManagedUpdate, so an unassigned view skips the base update too.
		if(player == null) return;

		base.ManagedUpdate();
		var currentState = anim.GetCurrentAnimatorStateInfo(0);

		// && binds tighter than ||, so the aerial-substate test pairs only with the Jab state; the
		// UpSlash state enables emission on its own, as does a run-tagged state or a null player
		// state.
		emissionModule.enabled = (currentState.IsTag("Run") || player.state == null || player.state.data.hasAerialSubstate && currentState.fullPathHash == Animator.StringToHash("Base Layer.ExampleEntity_Jab") || currentState.fullPathHash == Animator.StringToHash("Base Layer.ExampleEntity_UpSlash"));

		// climbingRate accumulates each frame by 1.25 * climbingMotionRate * (1 - climbingT). With
		// climbingT at 0.5 that adds 0.625 * rate, and the increment grows to the full 1.25 * rate
		// as climbingT decays toward 0 at 3.5 * deltaTime.
		anim.SetFloat("climbingRate", anim.GetFloat("climbingRate") + 1.25f * player.climbingMotionRate * (1 - climbingT));
		climbingT = Mathf.Lerp(climbingT, 0, 3.5f * Time.deltaTime);

		// This is checked every frame, so a new BlinkRoutine starts on each frame the condition
		// holds.
		if (player.emoting && !player.HasStatus("Emote") || player.state != null && player.state.data.luring && !player.HasStatus("luring"))
			StartCoroutine(BlinkRoutine());

		// The held model shows only while something is held and it is not the egg.
		if (heldItem != null)
			heldItem.SetActive(player.hasHeldThing && !player.hasEgg);
	}

	/// <summary>
	/// After 2 s, blink eases toward 1 by a factor of 5 * deltaTime per frame, then eases back
	/// toward 0 at 3 * deltaTime. The rise stops early, without writing that frame's value, once
	/// the player stops emoting; the fall always runs.
	/// </summary>
	public IEnumerator BlinkRoutine()
	{
		yield return new WaitForSeconds(2f);

		float blinkstrength = 0;

		while (blinkstrength < 1)
		{
			blinkstrength = Mathf.Lerp(blinkstrength, 1, 5f * Time.deltaTime);

			if (!player.emoting)
				break;

			anim.SetFloat("blink", blinkstrength);
			yield return null;
		}

		while (blinkstrength > 0)
		{
			blinkstrength = Mathf.Lerp(blinkstrength, 0, 3f * Time.deltaTime);

			anim.SetFloat("blink", blinkstrength);
			yield return null;
		}
	}

	public void ActivateBubbleBulletArm()
	{
		StartCoroutine(BubbleBulletArmRoutine());
	}

	/// <summary>
	/// The arm shows for 4 s; with overlapping calls the first coroutine to finish hides it.
	/// </summary>
	public IEnumerator BubbleBulletArmRoutine()
    {
		bubbleBulletArm.SetActive(true);
		yield return new WaitForSeconds(4f);
		bubbleBulletArm.SetActive(false);
    }

	/// <summary>
	/// Reads the current state of the SnowBlending layer. Base Machine leaves everything running.
	/// Both submerged states stop power particles, clear isActivated and disable the aggravation
	/// and main animators.
	/// </summary>
	public void UpdateSnow()
    {
		if(player == null)
        {
			return;
        }

		var snowState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("SnowBlending"));
		
		if(snowState.shortNameHash == Animator.StringToHash("Base Machine"))
        {
        }
        else if(snowState.shortNameHash == Animator.StringToHash("Submerged"))
        {
			foreach (var part in player.powerParticles)
				part.Stop();

			anim.SetBool("isActivated", false);
			aggravation.enabled = false;
			anim.enabled = false;
		} else if(snowState.shortNameHash == Animator.StringToHash("SnowSubmerged"))
        {
			// Only the snow variant also stamps the jump time.
			player.platformData.lastJump = Time.time;

			foreach (var part in player.powerParticles)
				part.Stop();

			anim.SetBool("isActivated", false);
			aggravation.enabled = false;
			anim.enabled = false;
		}
    }

	public void UpdateSwimmingVFX()
	{
	}

	/// <summary>
	/// Waits 1 s for the first fork and 0.75 s otherwise; only later forks show the acquisition UI
	/// and try the transformation dialogue. The prefab is spawned at lookPosition as a child of the
	/// player and raised 4 units in local space. Its struggle item's held model becomes heldItem,
	/// is hidden, then shown again after pick-up.
	/// </summary>
	public IEnumerator ObtainForkRoutine(bool firstFork, Vector3 lookPosition)
    {
		yield return new WaitForSeconds( firstFork ? 1 : 0.75f);

		if (!firstFork)
			GameplayUI.instance.ShowForkAcquisition();

		var forkpickup = GameObject.Instantiate(player.forkItemPrefab, lookPosition, Quaternion.identity, player.transform);
		var struggle = forkpickup.GetComponent<StruggleItem>();
		var item = forkpickup.GetComponent<Item>();

		forkpickup.transform.localPosition += Vector3.up * 4;

		heldItem = struggle.heldModel;
		struggle.heldModel.SetActive(false);
		item.PlayPerkSound(item, null);
		item.PlayEffect(item.fxP);

		if (forkpickup != null)
		{
			forkpickup.GetComponent<OutlineObject>().StopAllCoroutines();
			forkpickup.GetComponent<OutlineObject>().outline = false;
			forkpickup.GetComponent<OutlineObject>().OutlineDisable();

			if (firstFork) StartCoroutine(item.pauseRoutine(1));

			if (heldItem != null)
			{
				Destroy(forkpickup);
			}

			item.PickUp(player);
			item.Deactivate();
			player.hasHeldThing = false;
			// After pick-up the item is deactivated, hasHeldThing is cleared and the player gets
			// inv and forkless.
			player.ReceiveStatusEffect("inv, forkless");

			heldItem.SetActive(true);
			if(!firstFork)
				player.AttemptTransformationDialogueChange();
		}



		foreach (var outliner in forkpickup.GetComponentsInChildren<OutlineObject>())
		{
			outliner.OutlineDisable();
		}
	}

	/// <summary>
	/// Like ObtainForkRoutine but unparented and without heldItem. The StruggleItem transform is
	/// put back at its world position from before the root's 4-unit raise.
	/// </summary>
	public IEnumerator ObtainMapPieceRoutine(Vector3 pos)
	{
		yield return new WaitForSeconds(0.75f);

		GameplayUI.instance.ShowMapPieceAcquisition();

		var mappickup = GameObject.Instantiate(player.mapItemPrefab, pos, Quaternion.identity);
		var struggle = mappickup.GetComponent<StruggleItem>();
		var item = mappickup.GetComponent<Item>();

		Vector3 oldPos = struggle.transform.position;

		mappickup.transform.localPosition += Vector3.up * 4;

		struggle.transform.position = oldPos;

		if (mappickup != null)
		{
			mappickup.GetComponent<OutlineObject>().StopAllCoroutines();
			mappickup.GetComponent<OutlineObject>().outline = false;
			mappickup.GetComponent<OutlineObject>().OutlineDisable();

			item.PickUp(player);
			item.Deactivate();
	
		}



		foreach (var outliner in mappickup.GetComponentsInChildren<OutlineObject>())
		{
			outliner.OutlineDisable();
		}
	}

	/// <summary>
	/// Run particles play when the player has the power buff, is in a jump-capable state and is
	/// running or grace-sprinting, or has the footsteps status. In every case Jukebox.mode must be
	/// 0. Play is skipped while already emitting, so the system is not restarted every call.
	/// </summary>
	public void UpdateFootstepsRun()
	{
		if ((player.hasPowerBuff && player.state.data.hasJump && (player.GetView().anim.GetBool("running") || player.GetView().anim.GetBool("graceSprint")) || player.HasStatus(new StatusEffect("footsteps"))) && Jukebox.mode == 0)
		{
			if (!footstepsRunParticle.isEmitting) footstepsRunParticle.Play();
		}
		else
		{
			footstepsRunParticle.Stop();
		}
	}

	/// <summary>
	/// Besides opening the input buffer, this switches the aggravation animator off and clears its
	/// isActive flag.
	/// </summary>
	public void AllowAttackBuffering()
    {
		player.attackData.allowBuffer = true;
		player.GetView().aggravation.enabled = false;
		player.GetView().aggravation.SetBool("isActive", false);
    }

	public void AllowAttackCancelling()
	{
		player.attackData.allowCancel = true;
	}

	public void AllowNonAttackCancelling()
	{
		player.attackData.canCancelAttack = true;
	}
    
    public void DisableNonAttackCancelling()
    {
		player.attackData.canCancelAttack = false;
	}

	/// <summary>
	/// Aerial attacking is enabled while non-attack cancelling is switched off.
	/// </summary>
	public void AllowAirAttack()
    {
		player.attackData.canCancelAttack = false;
		player.attackData.canAerialAttack = true;
		player.attackData.allowAirSubstate = true;
	}

	public void TryHeavyAttack()
    {
		player.TryHeavyAttack();
    }

	public void Drink()
    {
		Drink(false, false);
    }

	/// <summary>
	/// Battery targets are gathered around the player along the attack direction with the fixed
	/// arguments 6 and 143f.
	/// </summary>
	public void Drink(bool force, bool consumeEgg)
    {
		var batteryList = Jukebox.FindBatteryTargetList(player, player.attackData.direction, player.transform.position, 6, 143f);

		// Without targets or with zero corruption, nothing is absorbed. Only a forced call resets
		// the fork and shell buffs, optionally spends 50 corruption for the egg, and restarts the
		// boldness buff.
		if (batteryList.Count == 0 || player.corruption == 0)
		{
			if(force)
            {
				if (consumeEgg)
					player.ChangeCorruption(-50);

				player.buffs.fork = 0;
				player.buffs.shell = 0;
				player.CancelBoldnessBuff();
				player.AttemptBoldnessBuff();
            }

			return;
		}

		if ((batteryList.Count > 0  && player.corruption > 0) || force)
		{
			CombatBuffsState combatBuffsData = player.combatBuffsData;

			// Absorption happens only while already drinking, when consuming an egg, or when
			// forced.
			if (combatBuffsData.isDrinking || consumeEgg || force)
			{
				All.PlaySFX(player.batteryData.absorbSFX, player.transform.position);

				player.ReceiveStatusEffect("drinking", 0f);

				if(consumeEgg) player.ChangeCorruption(-50);

				// Picks the target with the strictly highest priority above 0, and ties keep the
				// earlier one: levels [2, 5, 5] choose the second target, while all-zero levels
				// choose none.
				OutlineObject butt = null;
				int highestPriority = 0;

				foreach(var target in batteryList)
                {
					if (highestPriority < target.enemyAttributes.highestPriorityLevel)
                    {
						butt = target;
						highestPriority = target.enemyAttributes.highestPriorityLevel;
                    }
				}

				if(butt != null)
					butt.enemyAttributes.StealUmami(player);

			}
		}
	}

	/// <summary>
	/// The ground index comes from a SurfaceSource on the collider below and defaults to 0. Sound,
	/// dust puff and a 0.1 s footDown pulse need ground below and either no attack or an attack
	/// without combat events.
	/// </summary>
	public override void PlayFootstep()
	{
		if (player == null || player.state == null) return;

		// An attack is in progress exactly when the attack guide string is non-empty.
		bool attacking = player.attackData.guide != "";
		var groundMatIndex = 0;
		SurfaceSource source;

		if (player.state.data.colliderDown != null && player.state.data.colliderDown.TryGetComponent(out source))
		{
			groundMatIndex = source.matIndex;
		}
        
        footstepEmitter.EventInstance.setParameterByName("Ground Material", groundMatIndex);

        if ((attacking && player.attackData.combatEvents == null || !attacking) && player.state.data.colliderDown != null)
		{
			footstepEmitter.Play();
			footstepPoof.Play();
			StartCoroutine(AttackDefenseBooleanRoutine());
		}

		//goop sound if swimming
		if (player.state != null && player.state.data.hasWaterMove && (player.IsVelocityForward() || GetComponent<WaterDetector>().HasCurrentInputs())) All.PlaySFX(player.batteryData.hurtSFX, player.transform.position);
    }

	/// <summary>
	/// Unlike PlayFootstep, this requires player.state to be non-null and plays the emitter even
	/// with no ground below. The parameter is set to 1 first, then overwritten with the resolved
	/// index.
	/// </summary>
	public void PlayFootstepQuick()
    {
		var groundMatIndex = 0;
		SurfaceSource source;

		footstepEmitter.EventInstance.setParameterByName("Ground Material", 1);

		if (player.state.data.colliderDown != null && player.state.data.colliderDown.TryGetComponent(out source))
		{
			groundMatIndex = source.matIndex;
		}

		footstepEmitter.EventInstance.setParameterByName("Ground Material", groundMatIndex);

		footstepEmitter.Play();
	}

	public void ForceAttackLunge()
    {
		player.attackData.allowLunge = true;
		player.attackData.forceLunge = true;
		player.ReceiveStatusEffect("atkflinch, knockreaction, lungable, umamiable");
    }

	public void AllowAttackLunge()
    {
		player.attackData.allowLunge = true;
    }

	public void SpendAttackUmami()
	{
        if (player.stole) return;
        // Skipped after a steal. The cost is 10 minus the egg prefab's moveBurden: a burden of 3
        // spends 7, and a burden above 10 makes the change positive.
        player.ChangeUmami(-(10 - eggPrefab.moveBurden));
	}

	public void ShellAbilitySpendUmami()
    {
		// A fixed cost of 3.
		player.ChangeUmami(-(10 - 7));
    }

	/// <summary>
	/// Adds one boldness, counts an air hit, and plays a 0.4 aggravation burst. It grants a 0.25 s
	/// status set with the suffix appended to airjumped, so "2" yields airjumped2. A control-locked
	/// player gets immovable and grav in place of momentum.
	/// </summary>
	public void AirAttackJump(string additional)
    {
		player.buffs.boldness += 1;
		player.audioBoldnessData.lastAirHit++;
		FakeAggravationBursts(0.4f, 0, -1);

		var effectiveStatus = player.controlLocked ? "immovable, grav" : "momentum";
		
		player.ReceiveStatusEffect(player.gameObject, new StatusEffect("airjumped" + additional + ", airattackbuffered, aircancel, dashcanceller, attacking, " + effectiveStatus, 0.25f));
		// Clearing this lets the player double jump again after an air hit.
		player.state.data.hasDoubleJumped = false;

		if (player.state.data.hasAerialSubstate)
			anim.SetTrigger("airhit");

		var burst = Instantiate(player.boldnessBurst, player.transform.position + player.transform.up + player.transform.forward, player.transform.rotation, player.transform);
		CameraController.instance.ScreenShake(0.5f);
	}

	/// <summary>
	/// The same as AirAttackJump, but with a 0.6 burst, powerOn, a quick footstep, the stronghit
	/// tag and momentum even when control is locked.
	/// </summary>
	public void AirAttackJumpStrong(string additional)
	{
		player.buffs.boldness += 1;
		player.audioBoldnessData.lastAirHit++;
		player.audioBoldnessData.powerOn = 1;
		FakeAggravationBursts(0.6f, 0, -1);
		PlayFootstepQuick();
		player.ReceiveStatusEffect(player.gameObject, new StatusEffect("stronghit, airjumped" + additional + ", airattackbuffered, aircancel, attacking, dashcanceller, momentum", 0.25f));
		player.state.data.hasDoubleJumped = false;

		if (player.state.data.hasAerialSubstate)
			anim.SetTrigger("airhit");
		
		var burst = Instantiate(player.boldnessBurst, player.transform.position + player.transform.up + player.transform.forward, player.transform.rotation, player.transform);
		CameraController.instance.ScreenShake(0.5f);
	}

	/// <summary>
	/// The downward variant: airdown tagging, and it leaves the double-jump flag untouched.
	/// </summary>
	public void AirAttackDownStrong(string additional)
	{
		player.buffs.boldness += 1;
		player.audioBoldnessData.lastAirHit++;
		player.audioBoldnessData.powerOn = 1;

		FakeAggravationBursts(0.6f, 0, -1);
		PlayFootstepQuick();

		var effectiveStatus = player.controlLocked ? "immovable, grav" : "momentum";
        player.ReceiveStatusEffect(player.gameObject, new StatusEffect("stronghit, airdown" + additional + ", airattackbuffered, dashcanceller, aircancel, attacking, " + effectiveStatus, 0.25f));

		if (player.state.data.hasAerialSubstate)
			anim.SetTrigger("airhit");

		var burst = Instantiate(player.boldnessBurst, player.transform.position + player.transform.up + player.transform.forward, player.transform.rotation, player.transform);
		CameraController.instance.ScreenShake(0.5f);
	}

	public void InvokePeril()
	{
	}

	public void InvokeCrushPeril()
	{
	}

	public void InvokeZapPeril()
	{
	}

	public void ThrowSpear()
	{
		// Auto-aims only when nothing is aimed at yet and enemies are active.
		if (player.state.data.currentAimable == null && Jukebox.activeEnemies.Count != 0)
			TryAimAtFocusedEnemy();
		GameObject projectile = null;

		// Weapon type 1 throws a spear at power level 0 and a soul projectile otherwise; types 2
		// and 3 throw a knife and type 4 an arrow.
		if(player.state.data.currentWeaponType == 1)
        {
			if(player.powerLevel == 0)
				projectile = GameObject.Instantiate(player.spearProjectile);
			else
				projectile = GameObject.Instantiate(player.soulProjectile);
		}
		else if(player.state.data.currentWeaponType == 2 || player.state.data.currentWeaponType == 3)
        {
			projectile = GameObject.Instantiate(player.knifeProjectile);
        }
		else if(player.state.data.currentWeaponType == 4)
        {
			projectile = GameObject.Instantiate(player.arrowProjectile);
        }

		projectile.transform.position = player.state.data.feetLocation;
        projectile.transform.localRotation = player.state.data.rotTarget;

        var toThrow = projectile.GetComponent<ProjectileEntity>();
        if (toThrow != null)
            toThrow.Facing = player.attackData.direction != null ? player.attackData.direction.normalized : player.transform.forward;
        toThrow.Launch(player, toThrow.Facing);

        //counteract gravity in y direction so the spear flies straight forward
        Vector3 grav = player.state.data.gravity * Time.fixedDeltaTime * PhotoMetro.FrameRateWarp(player.state.data);
        Vector3 force = Vector3.up * -grav.y;
        //make two custom axes perpendicular to forward to counteract left/right/up/down screen space gravity
        var worldUp = player.state.data.gravityNormal;
        // cross is perpendicular to the gravity normal and the facing, and verticalVector is
        // perpendicular to the facing and cross. Gravity's x is pushed along cross at 2.5x and its
        // y along verticalVector at 10x.
        var cross = Vector3.Cross(worldUp, toThrow.Facing).normalized;

        var horizontalGrav = 2.5f;
        var verticalGrav = 10f;

        force += cross * grav.x * horizontalGrav;
        var verticalVector = Vector3.Cross(toThrow.Facing, cross);
        force += verticalVector * grav.y * verticalGrav;

        toThrow.RB.AddForce(force, ForceMode.Impulse);
    }

	//Doesn't extensively check against enemy location, only if it's anywhere in the aim range
	public void TryAimAtFocusedEnemy()
    {
		float maxAngle = 20f;

		if (Jukebox.activeEnemies.Count == 0)
			return;

		Vector2 lookPos = player.state.GetMotionControlRaw();
		float closestOrientation = 360f;
		EnemyView closestEnemy = null;

		foreach (var target in Jukebox.activeEnemies)
		{
			var heading = target.body.position - player.transform.position;
			float angle = Vector3.Angle(player.attackData.direction, heading);
			if (Mathf.Abs(angle) > maxAngle)
				continue;

			if (closestOrientation > Mathf.Abs(angle))
			{
				closestOrientation = angle;
				closestEnemy = target;
			}
		}

		if (closestEnemy == null)
			return;

		closestEnemy.GetOutlineObject().Flicker();
		// The signed yaw to the enemy is appended to the status text, for example
		// "offsetdir-12.5".
		player.ReceiveStatusEffect("omnidash, needoffset, offsetdir" + Vector3.SignedAngle(player.transform.forward, closestEnemy.transform.position - player.transform.position, Vector3.up));
		player.state.data.currentAimable = closestEnemy.modelCentralPoint;
	}

	/// <summary>
	/// Acts only over ground with a GroundMatDictionaryHolder among its parents. The FMOD parameter
	/// gets twice the index (3 becomes 6), and index must fit that holder's matSprites.
	/// </summary>
	public void SetGroundMaterial(int index)
    {
		if (player.state.data.colliderDown != null && player.state.data.colliderDown.GetComponentInParent<GroundMatDictionaryHolder>() != null)
		{
			footstepEmitter.EventInstance.setParameterByName("Ground Material", index * 2);
			footstepPoof.textureSheetAnimation.SetSprite(0, player.state.data.colliderDown.GetComponentInParent<GroundMatDictionaryHolder>().matSprites[index]);
			groundMaterial = index;
		}
	}

	public void Die()
    {
	}

	/// <summary>
	/// RagdollRoutine always starts. A zero knockback only plays the goop sound; any other
	/// knockback locks control, applies a 2 s flinch and stun, jumps and explodes the ragdoll
	/// collider.
	/// </summary>
	public void Ragdoll(Vector3 knockback)
    {
		StartCoroutine(RagdollRoutine());

		if(knockback == Vector3.zero)
        {
			All.PlaySFX(player.goopHitSound, player.transform.position);
        }
		//"actual damage"
        else
        {
			player.controlLocked = true;
			player.ReceiveStatusEffect(gameObject, new StatusEffect("atkflinch, stunned", 2f));
            player.Jump();

            ragdollCollider.Explode(knockback);
            All.PlaySFX(player.badHitSound, player.transform.position);
        }
    }

	/// <summary>
	/// Disables the CharacterController and animator, waits 1 s, and steps fixed updates until t
	/// passes 1 (about 50 steps at a 0.02 s fixed step). It then waits 3 s more before re-enabling
	/// both, about 5 s in all.
	/// </summary>
	public IEnumerator RagdollRoutine()
	{
		var controller = GetComponent<CharacterController>();
		controller.enabled = false;
		anim.enabled = false;

		var t = 0f;
		yield return new WaitForSeconds(1f);
		while(t <= 1)
        {
			t += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		yield return new WaitForSeconds(3);

		controller.enabled = true;
		anim.enabled = true;
	}

	/// <summary>
	/// Each body gets an impulse of 7x the knockback and a torque of 0.03x, so (0, 0, 2) becomes a
	/// force of (0, 0, 14).
	/// </summary>
	public void ApplyForceToRagdoll(Vector3 knockback)
    {
		foreach (var x in ragdollBodies)
		{
			x.AddForce(knockback * 7, ForceMode.Impulse);
			x.AddTorque(knockback * 0.03f, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Toggles every object in Jukebox weaponsActive at once.
	/// </summary>
	public void SetWeaponActive(bool choice)
    {
		var data = PlayerCombatData.GetData(player);
		foreach (var item in Jukebox.instance.weaponsActive) item.SetActive(choice); //make invisible during trigger state
	}

	public void CheckWeapon(UnlockableData data)
    {
	}

	public void PocketShellTrigger()
    {
        All.PlaySFX(player.pocketShellMove, player.transform.position);
        foreach (var item in Jukebox.instance.shellsActive) item.SetActive(true);
        player.ReceiveStatusEffect(gameObject, new StatusEffect("pocketshell", 1f));
	}

	/// <summary>
	/// LockLook and UnlockLook are a pair: each sets both ragdolled and emoting, true and false
	/// respectively.
	/// </summary>
	public void LockLook()
    {
        var data = PlayerCombatData.GetData(player);

        data.ragdolled = true;
        player.emoting = true;
    }

    public void UnlockLook()
    {
        var data = PlayerCombatData.GetData(player);

        data.ragdolled = false;
        player.emoting = false;
    }

    public void PocketShellIn()
    {
		
    }

	/// <summary>
	/// Hides every shell prop, activates the given shell and grants inv and shell for 1 s.
	/// </summary>
	public void PocketShellOut(Shell shell)
    {
		All.PlaySFX(player.pocketShellSFXStruct, player.transform.position);
        foreach (var item in Jukebox.instance.shellsActive) item.SetActive(false);
		shell.Activate();
		player.ReceiveStatusEffect(gameObject, new StatusEffect("inv, shell", 1f));
	}

    public void PocketShellEffectEnd()
    {

    }

	/// <summary>
	/// Re-enables the aggravation animator each time, since other paths disable it. With layer -1,
	/// Animator.Play uses the first state named Burst.
	/// </summary>
	public void FakeAggravationBursts(float strength, float normalizedTime, int layer)
	{
		aggravation.enabled = true;
		aggravation.SetFloat("burstStrength", strength);
		aggravation.Play("Burst", layer, normalizedTime);
	}

	public IEnumerator AttackDefenseBooleanRoutine()
	{
		anim.SetBool("footDown", true);
		yield return new WaitForSeconds(0.1f);
		anim.SetBool("footDown", false);
	}

	/// <summary>
	/// Clones this whole view transform at the player plus its up vector, shows the clone's egg
	/// shifted -3.46 on local x, then destroys every child of the clone. The loop runs backward
	/// over child indices.
	/// </summary>
	public void PlayEggFX()
    {
		var fx = Instantiate(transform, player.transform.position + player.transform.up, player.transform.rotation);
		fx.GetComponent<PlayerView>().egg.SetActive(true);
		fx.GetComponent<PlayerView>().egg.transform.localPosition += new Vector3(-3.46f, 0, 0);

		for (int i = fx.childCount - 1; i >= 0; i--)
        {
			Destroy(fx.GetChild(i).gameObject);
        }
	}
}
