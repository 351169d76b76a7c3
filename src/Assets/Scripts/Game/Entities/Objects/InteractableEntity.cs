/*
 * Base class for entities the player can act on. The interactable property decides availability
 * from range, grounding and subclass flags, and an interaction or a won fish fight ends in the
 * onInteract UnityEvent. Each late update drives a shared on-screen Indicator while interactable
 * and releases it otherwise. UpdateInteractableIndicator, hooked to interactableChange, claims or
 * frees that indicator when the state flips. The virtual properties are defaults for subclasses to
 * override.
 */
using DG.Tweening;
using NaughtyAttributes;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using Functions = RLUtilities.Functions;

public class InteractableEntity : Entity
{
    public enum INTERACTABLEINPUTTYPE
    {
        Interact, Attack
    }

    /// <summary>
    /// return true if this entity is a shell
    /// </summary>
    public virtual bool isShell
    {
        get { return false; }
    }

    public virtual bool isNPC
    {
        get { return false; }
    }

    public virtual bool isEmoteInteractable
    {
        get { return false; }
    }

    public virtual INTERACTABLEINPUTTYPE interactType
    {
        get { return INTERACTABLEINPUTTYPE.Interact; }
    }

    public virtual bool showInteractPrompt
    {
        get { return true; }
    }

    public override bool interactable
    {
        // Because && binds tighter than ||, interactableDetailed alone returns true even when the
        // component is disabled. The range handed to Functions.InRange is twice the player-camera
        // distance: with the camera 8 units from the player, it is 16.
        get { return enabled && showInteractPrompt && (Functions.InRange(transform.position, Player.instance.transform.position, Vector3.Distance(Player.instance.transform.position, CameraController.instance.transform.position) * 2) && (Player.instance.groundDetector.grounded || Player.instance.groundDetector.justGrounded)) || interactableDetailed; }
    }

    /// <summary>
    /// return true if this interactable should be able to detect when it's within the note prompt's radius, not hinged on grounded-ness or further bool conditions
    /// </summary>
    public virtual bool interactableDetailed
    {
        get { return false; }
    }

    public virtual bool showInteractFields
    {
        get { return true; }
    }

    public virtual bool requireFishingGame
    {
        get { return false; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual float GetFishingSuccessTime()
    {
        return 0;
    }

    public virtual bool destroyable
    {
        get { return false; }
    }

    public UnityEvent onInteract;
    public bool currentlyInteractable = true;

    public FishingUI fishingUI;
    public FXEmitter sfx;
    public FishingUI.CatchDifficulty[] catchDifficultyChange = new FishingUI.CatchDifficulty[0];
    /// <summary>
    /// Index into catchDifficultyChange that only grows, one step per failed fight; nothing in this
    /// class resets it.
    /// </summary>
    public int alreadyThrownToDifficultyIndex;

    public virtual void FishFightSuccess()
    {
        Interact();
    }

    // The line snaps once a fight: the first call raises the catch difficulty one step
    public virtual void FishFightFailure()
    {
        if (fishingUI == null)
        {
            return;
        }
        // Clamped at the array length, so with three entries the index stops at 3, one past the
        // last entry.
        alreadyThrownToDifficultyIndex = Mathf.Min(alreadyThrownToDifficultyIndex + 1, catchDifficultyChange.Length);
        fishingUI = null;
    }

    public virtual void FishFightCancel()
    {
        fishingUI = null;
    }

    public bool showInteractableIndicator;
    [ReadOnly]
    public Indicator interactableIndicator;

    [SerializeField]
    [ShowIf("showInteractFields")]
    [Localized]
    public string interactVerb;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();

        // Removed in OnDestroy rather than OnDisable, so the handler stays attached for the
        // object's whole lifetime.
        interactableChange += UpdateInteractableIndicator;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateEntityLate()
    {
        base.UpdateEntityLate();

        // Refreshed every late update while shown, and only while input is accepted; in every
        // other case the indicator is disabled.
        if(showInteractableIndicator && interactable && InputManager.instance.canInput)
        {
            Indicator.UpdateIndicator(interactableIndicator, new()
            {
                enabled = interactable,
                target = transform,
                reset = false,
                iconIndex = 99,
                nonNull = !GameManager.instance.isReturningToMenu
            });
        }
        else
        {
            interactableIndicator?.Disable();
            // The reference is kept until the indicator has actually gone inactive, then dropped
            // so that a fresh one can be claimed.
            if (interactableIndicator != null && !interactableIndicator.gameObject.activeInHierarchy) interactableIndicator = null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual string GetInteractVerb()
    {
        return interactVerb;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Interact()
    {
        OnInteract();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnInteract()
    {
        onInteract.Invoke();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDisable()
    {
        EventManager.instance.onHideActivatableState -= base.HideActivatableUIIcon;
        EventManager.instance.onShowActivatableState -= base.ShowActivatableUIIcon;

        if(interactableIndicator)
        {
            interactableIndicator.Disable();
        }

        base.OnDisable();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDestroy()
    {
        interactableChange -= UpdateInteractableIndicator;

        if (interactableIndicator != null)
        {
            interactableIndicator.Disable();
            // While the application quits, the reference is left in place and only the disable
            // call runs.
            if(!applicationQuitting) interactableIndicator = null;
        }

        base.OnDestroy();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateInteractableIndicator()
    {
        if(interactableIndicator == null)
        {
            if (showInteractableIndicator && interactable)
            {
                IndicatorManager.instance.SetIndicatorClosest(SlotManager.CheckIfNotNull<Indicator>(), (i) =>
                {
                    // Only an indicator with no tags is taken; if the closest one carries tags,
                    // this entity gets no indicator from this call.
                    if (i.tags.hashSet.Count <= 0)
                    {
                        interactableIndicator = i;
                    }
                });
            }
        }
        else if(!showInteractableIndicator || !interactable)
        {
            // Disabled and released as soon as showing is no longer wanted, so another entity can
            // claim it.
            interactableIndicator.Disable();
            interactableIndicator = null;
        }
    }
}
