/*
 * Registers every NPC in two static lists: allNPCs from Awake to OnDestroy, and activeNPCs from
 * OnEnable to OnDisable. Each frame, UpdateEntity and UpdateEntityLate move the eyes, check the
 * ground and fade the head-look rig. Both skip their work while any cutscene plays, and
 * UpdateEntity also stops while this NPC is the speaker. Interact builds a dialogue key from
 * speakerID and currentDialogueIndex, picking it by the vocality setting, and passes it to
 * Dialogue.EnterDialogueMode; subclasses override both members to branch into menus. The chat
 * bubble shows while dialogue has unseen content, and ProgressCheck clears that flag once the
 * speech history holds the index.
 */
using static GameManager;
using Menu;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class NPC : Character, ICullable
{
    /// <summary>
    /// List of all NPCs in the game, regardless of whether they are enabled or disabled.
    /// </summary>
    public static List<NPC> allNPCs = new List<NPC>();
    /// <summary>
    /// Holds only enabled NPCs. Each enable adds one entry and each disable removes it, so the two
    /// calls must stay paired.
    /// </summary>
    public static List<NPC> activeNPCs = new List<NPC>();

    [BoxGroup("Dialogue")]
    public string speakerID;

    [BoxGroup("Dialogue"), SerializeField]
    public string dialogueIndex;

    [BoxGroup("Dialogue")]
    public bool facePlayerOnInteract;

    [BoxGroup("Dialogue")]
    public bool debugChatBubble;

    public float rotateSpeed = 200f;
    public MultiAimConstraint headLook;
    public float lookRadius = 5f;
    [HideInInspector]
    public Vector3 initialHeadLookLocalPosition;
    public EyeTracker _eyeTracker;
    /// <summary>
    /// Set after the first lookup, so an NPC with no EyeTracker child is not searched again on
    /// every access.
    /// </summary>
    public bool triedToGetEyeTracker;
    public bool alwaysTalking;
    // Whether its menu can still be opened
    public bool active = true;
    // The sound played when it is talked to, and whether it floats off once its dialogue ends
    public string pickedUpEvent;
    public bool startFloatingAtEndOfOutAnim;


    public Transform lookTarget;
    public Transform Head, mouthTransform;
    public Collider physics;
    public bool grounded;
    public Inventory inventory;
    public List<Vector3> followers;

    #region Privates
    [SerializeField, ReadOnly]
    public bool _interactable;
    /// <summary>
    /// When true, interactable is false whatever the base class says.
    /// </summary>
    [HideInInspector]
    public bool blockInteraction;
    [BoxGroup("Dialogue")]
    public Transform overrideChatBubbleSpot;
    #endregion

    #region Publics
    [ReadOnly]
    public ChatBubble chatBubble;
    [BoxGroup("Dialogue")]
    public bool dontSpawnChatBubble;
    [HideInInspector]
    public bool hasQuest;
    [HideInInspector]
    public bool dialogueHasUnseenContent;
    #endregion

    public const string talkingParam = "Talking";
    public const string blinkString = "Blink";

    #region Properties
    #region Override
    public override bool isNPC => true;
    #endregion

    /// <summary>
    /// Interact, ProgressCheck and the subclass switches read this instead of dialogueIndex, so an
    /// override changes which dialogue every one of them uses.
    /// </summary>
    public virtual string currentDialogueIndex => dialogueIndex;
    public Dialogue currentDialogue { get { return Dialogue.instance; } }

    // Held still while it is the one talking; resting while a cutscene plays.
    public bool blockControls { get { return Dialogue.isActive && Dialogue.instance.speakingNPC == this; } }
    /// <summary>
    /// True while any cutscene anywhere is running, not only one that involves this NPC.
    /// </summary>
    public bool isPlayingCutscene { get { return CutsceneContent.currentCutscenes.Count > 0; } }
    public bool isPlayingEntity { get { return enabled; } }

    public EyeTracker eyeTracker
    {
        get
        {
            if (_eyeTracker == null && !triedToGetEyeTracker)
            {
                var eyeTracker = GetComponentInChildren<EyeTracker>();
                if (eyeTracker != null)
                {
                    _eyeTracker = eyeTracker;
                }
                triedToGetEyeTracker = true;
            }
            return _eyeTracker;
        }
    }

    public virtual bool alwaysShowChatBubble => false;
    public virtual bool isShopkeep => false;

    public virtual int chatBubbleImageOverride => -1;

    public override bool interactable => !blockInteraction && base.interactable;
    #endregion

    /// <summary>
    /// In edit mode it returns after base.Awake, so editor instances are not added to allNPCs and
    /// get no spawnPos.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (!Application.isPlaying)
        {
            return;
        }
        allNPCs ??= new List<NPC>();
        allNPCs.Add(this);

        if (overrideChatBubbleSpot == null)
        {
            // Falls back to a child named "OverrideChatBubbleSpot"; if there is none,
            // GetChatBubblePos uses Head.
            overrideChatBubbleSpot = transform.Find("OverrideChatBubbleSpot");
        }
        // Recorded once, so Respawn returns to the load position and not to where the NPC last
        // stood.
        spawnPos = transform.position;
    }

    // An NPC that falls out of the world comes back where it first stood
    public void Respawn()
    {
        transform.position = spawnPos;
        // Zeroing velocity stops it from keeping its falling speed after the teleport.
        if (rb != null) rb.velocity = Vector3.zero;
    }

    public override void Start()
    {
        // OnDisable cancels this deferred call, so an NPC disabled before the level loads never
        // runs UpdateChatBubble.
        RegisterManager.RunOnceOnLevelLoaded(this, UpdateChatBubble);
        base.Start();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (headLook != null)
        {
            // The look target is detached while enabled so it stays put in the world as the NPC
            // turns; OnDisable parents it back. The weight starts at 0, so UpdateEntityLate fades
            // the look in.
            lookTarget.parent = null;
            headLook.weight = 0;
        }

        activeNPCs ??= new List<NPC>();

        if (onGround)
        {
            grounded = true;
        }
        activeNPCs.Add(this);
    }

    public override bool onGround
    {
        get
        {
            // Absolutely horrible, this is here because sometimes Character can think the NPC has walked off of the ground, when in fact something else counts as ground even though the normal isn't 1, i.e. the direction will be 0.
            if (rb.transform.up != Vector3.up)
            {
                return true;
            }

            return base.onGround;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        RegisterManager.cancelRunOnceOnLevelLoaded(UpdateChatBubble);
        activeNPCs.Remove(this);
        if (headLook != null)
        {
            lookTarget.parent = transform;
            headLook.weight = 0;
        }
    }

    public virtual void OnDestroy()
    {
        allNPCs.Remove(this);
    }

    /// <summary>
    /// Searches allNPCs, disabled ones included, and measures distance to the player's rigidbody.
    /// Because only a strictly greater distance is skipped, a later entry at an equal distance
    /// replaces the earlier one. It returns false when no speakerID matches.
    /// </summary>
    public static bool TryGetClosestCharacterbySpeakerID(in string speakerID, out Character closestCharacter)
    {
        float closestDist = float.MaxValue;
        closestCharacter = null;

        for (int i = 0; i < allNPCs.Count; i++)
        {
            if (allNPCs[i].speakerID != speakerID)
            {
                continue;
            }

            var dist = Vector3.Distance(allNPCs[i].transform.position, Player.instance.rb.transform.position);
            if (dist > closestDist)
            {
                continue;
            }

            closestDist = dist;
            closestCharacter = allNPCs[i];
        }

        return closestCharacter != null;
    }

    public Vector3 GetChatBubblePos() => overrideChatBubbleSpot != null ? overrideChatBubbleSpot.position : Head.position;

    public override void OnCollisionStay(Collision coll)
    {
        base.OnCollisionStay(coll);
    }

    /// <summary>
    /// physicsEnabled is false while the component is disabled, the object is inactive or this NPC
    /// is the speaker, so physics pauses during its own dialogue.
    /// </summary>
    public override void PhysicsUpdate()
    {
        if (!physicsEnabled)
        {
            return;
        }
        base.PhysicsUpdate();
    }

    #region Interface
    public override bool physicsEnabled => enabled && !blockControls && gameObject.activeInHierarchy;

    public override void UpdateEntity()
    {
        if (!isPlayingEntity)
        {
            return;
        }
        if (isPlayingCutscene || blockControls)
        {
            return;
        }
        UpdateEyes();
        CheckForGround(rb.transform.position);

        if (inventory != null)
        {
            if (inventory.Held(out Kong_CannonItem cannon))
            {
                // Rebuilt every frame from the stored hex velocity and the current facing, so the
                // original value is never overwritten and the throw turns with the NPC.
                cannon.itemThrowVelocity = HexToWorld(cannon.originalHexThrowVelocity, true);
            }
        }

        // With the dialogue menu open, the speaker transform and debug bubble are left alone.
        if (Dialogue.instance.menuOpen)
        {
            return;
        }
        if (alwaysTalking)
        {
            Dialogue.instance.speakingCharacterTransform = mouthTransform;
        }
        if (debugChatBubble)
        {
            chatBubble.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The head weight eases toward 1 only when the player's head is within lookRadius and turning
    /// to face lookTarget needs under 120°; otherwise it eases toward 0. The rate is 8 per second
    /// while speaking and 3 otherwise. Example: weight 0, rate 3, deltaTime 0.02 gives 0.06.
    /// headStrength is read before the weight changes, so it lags one frame.
    /// </summary>
    public override void UpdateEntityLate()
    {
        if (isPlayingCutscene || !isPlayingEntity)
        {
            return;
        }
        if (headLook != null && lookTarget != null && eyeTracker != null)
        {
            eyeTracker.headStrength = headLook.weight;
            eyeTracker.headTarget = Vector3.Lerp(eyeTracker.headTarget, lookTarget.position, 3f * Time.deltaTime);
            headLook.weight = Mathf.Lerp(headLook.weight, Vector3.Distance(headLook.transform.position, Player.instance.Head.transform.position) < lookRadius ? Quaternion.Angle(Head.rotation, Quaternion.LookRotation(lookTarget.position - Head.position, Vector3.up)) < 120f ? 1f : 0f : 0f, (blockControls ? 8f : 3f) * Time.deltaTime);
        }
    }

    public override void UpdateCutscene()
    {
    }

    public void CheckForGround(Vector3 position)
    {
        // The ray starts 0.1 above the position and is 0.3 long, so ground up to 0.2 below the
        // position counts.
        grounded = Physics.Raycast(position + Vector3.up * 0.1f, Vector3.down, 0.3f);
    }

    // A throw given on the hex grid (x along a row, z across rows, one unit a cell) in world units.
    public Vector3 HexToWorld(Vector3 hex, bool direction)
    {
        // Example: hex (2, 1, 2) gives x = √3·(2+1) ≈ 5.196, y = 1, z = 3. With direction true
        // only rotation is applied; false also applies position and scale.
        Vector3 world = new Vector3(Mathf.Sqrt(3f) * (hex.x + hex.z * 0.5f), hex.y, 1.5f * hex.z);
        return direction ? transform.TransformDirection(world) : transform.TransformPoint(world);
    }

    public void OnChatBubble()
    {
        animator.SetBool(talkingParam, true);
    }

    public void OffChatBubble()
    {
        animator.SetBool(talkingParam, false);
    }

    /// <summary>
    /// blinkStrength is zeroed every frame. The eyes follow lookTarget only while a bubble exists
    /// and is hidden; otherwise the target is cleared.
    /// </summary>
    public void UpdateEyes()
    {
        if (eyeTracker == null)
        {
            return;
        }

        eyeTracker.blinkStrength = 0;
        if (eyeTracker != null)
        {
            eyeTracker.blinkStrength = 0;
            if (chatBubble != null && !chatBubble.gameObject.activeInHierarchy)
            {
                eyeTracker.targetTransform = lookTarget;
            }
            else
            {
                eyeTracker.targetTransform = null;
            }
        }
    }

    /// <summary>
    /// Reactivates the object in case culling hid it, and attaches ProgressCheck to the
    /// dialogue-start event once.
    /// </summary>
    public virtual void OnDialogueStarted()
    {
        if (eyeTracker != null)
        {
            eyeTracker.blinkStrength = 0;
            eyeTracker.targetTransform = Player.instance.mouthTransform;
        }
        gameObject.SetActive(true);
        Dialogue.instance.onDialogueStarted.AddListenerOnce(ProgressCheck);

    }

    public void ProgressCheck(ProgressData progressData)
    {
        // The flag stays set until the speech history contains currentDialogueIndex; then the
        // bubble hides unless debugChatBubble is on.
        if (!dialogueHasUnseenContent)
        {
            return;
        }
        // Remove progress markers
        dialogueHasUnseenContent = !progressData.speachHistoryList.Contains(currentDialogueIndex);
        UpdateChatBubble();
    }

    public virtual void OnDialogueEnded()
    {
        if (eyeTracker != null)
        {
            eyeTracker.blinkStrength = 0;
            eyeTracker.targetTransform = lookTarget;
        }
        if (startFloatingAtEndOfOutAnim && rb != null)
        {
            rb.useGravity = false;
        }
    }

    #endregion

    #region Boring voodoo stuff
    public void ActivateGameEvent(string eventName)
    {
        EventManager.onGameEvent?.Invoke(eventName);
    }

    public void UpdateInteractable()
    {
    }

    public void UpdateChatBubble()
    {
        if (chatBubble == null)
        {
            return;
        }
        // Bitwise OR on two bools evaluates both sides and gives the same result as ||.
        chatBubble.gameObject.SetActive(debugChatBubble | dialogueHasUnseenContent);
    }

    public override void Interact()
    {
        if (alwaysTalking)
        {
            Dialogue.instance.speakingCharacterTransform = mouthTransform;
        }
        string finalDialogueIndex;
        var playablesCount = PlayableNPC.npcs.Count;

        // With no playable NPC, or when the first one does not override, the vocality setting
        // decides. Example: speakerID "Crab", index "Intro" with vocality Off gives
        // "Crab_Intro_Silent".
        if (playablesCount < 1 || (playablesCount >= 1 && !PlayableNPC.npcs[0].overrideVocalsSettingsWithSpeaker))
        {
            switch (SettingsData.data.vocality)
            {
                case SettingsData.Vocality.Off:
                    finalDialogueIndex = $"{speakerID}_{currentDialogueIndex}_Silent";
                    break;
                case SettingsData.Vocality.Concise:
                case SettingsData.Vocality.Complete:
                default:

                    finalDialogueIndex = currentDialogueIndex;
                    break;
            }
        }
        else
        {
            // This branch is reached only when the first playable NPC overrides, so the silent key
            // is used whatever the vocality.
            finalDialogueIndex = PlayableNPC.npcs[0].overrideVocalsSettingsWithSpeaker
                ? $"{speakerID}_{currentDialogueIndex}_Silent"
                : currentDialogueIndex;

        }

        // The pickup sound plays before dialogue mode starts.
        if (!string.IsNullOrEmpty(pickedUpEvent))
        {
            AudioManager.PlayOneShot(pickedUpEvent, gameObject);
        }
        Dialogue.instance.EnterDialogueMode(finalDialogueIndex, this);
    }

    public void LookAtPlayer()
    {
        if (alwaysTalking)
        {
            return;
        }
        if (!Application.isPlaying)
        {
            return;
        }

        var player = Player.instance.Head;

        Vector3 direction = (player.position - Head.position).normalized;
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        Vector3 rotation = Quaternion.Lerp(Head.transform.rotation, lookRotation, rotateSpeed * Time.deltaTime).eulerAngles;
        // Pitch and roll come straight from the target rotation, mapped by DeltaAngle to −180..180
        // (350 becomes −10) and clamped to ±45. Only yaw is eased, and Quaternion.Lerp clamps t to
        // 1, so rotateSpeed 200 at 0.016 s (t = 3.2) snaps at once.
        Head.rotation = Quaternion.Euler(Mathf.Clamp(Mathf.DeltaAngle(0f, lookRotation.eulerAngles.x), -45f, 45), rotation.y, Mathf.Clamp(Mathf.DeltaAngle(0f, lookRotation.eulerAngles.z), -45f, 45));
    }

    public virtual void UpdateFacing()
    {
        var inFront = GameManager.InFrontOfPlayer(transform.position);
        var posCheck = inFront == null;
        // Skips turning while the player moves and InFrontOfPlayer returns null, or while the
        // dialogue menu is open.
        if ((Player.instance.InputDirection != Vector3.zero && posCheck) || Dialogue.instance.menuOpen)
        {
            return;
        }
        LookAtPlayer();
    }

    public void UpdateHeadLook()
    {
    }

    /// <summary>
    /// Waits 2–5 s, crossfades to Blink over 0.2 s, waits 5–35 s, then starts a fresh copy of
    /// itself and ends. Every extra StartCoroutine adds another loop running in parallel.
    /// </summary>
    public IEnumerator BlinkRoutine()
    {
        yield return Toolbox.GetWait(UnityEngine.Random.Range(2f, 5f));
        animator.CrossFadeInFixedTime(blinkString, 0.2f);
        yield return Toolbox.GetWait(UnityEngine.Random.Range(5f, 35f));
        StartCoroutine(BlinkRoutine());
    }
    public void SetCullByDistanceThresholdPassed(bool distanceThresholdPassed)
    {
        // true turns the collider and object on and false turns them off. A call with true returns
        // early when the collider is already on, and the current speaker is never culled.
        if (distanceThresholdPassed && physics.enabled)
        {
            return;
        }
        if (blockControls)
        {
            return;
        }
        physics.enabled = distanceThresholdPassed;
        gameObject.SetActive(distanceThresholdPassed);
    }

    public Transform GetTransform() => transform;
    public bool ShouldBeInCullableList => gameObject.activeInHierarchy;
    #endregion
}
