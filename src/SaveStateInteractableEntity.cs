/*
 * An interactable whose state is saved under its choice joined to the object name, e.g. Alive and
 * "Gate" give "AliveGate". OnEnable removes the object when that key is already set; Activate
 * plays the sound, runs an optional camera cutscene and records the key; Die records it for
 * concrete choices, then removes the object if either removal flag is set. Interaction depends on
 * an optional hit-to-interact health check and a fixed-time window, and with team fixed to VOID
 * here, hits are refused before the base handler.
 */
using System.Collections.Generic;
using DG.Tweening.Core.Easing;
using UnityEngine;
using NaughtyAttributes;
using System.Collections;

public class SaveStateInteractableEntity : InteractableEntity
{
    public bool showHealthBar;

    /// <summary>
    /// HideIf hides each removal flag in the inspector once the other is set; Die removes the
    /// object for either.
    /// </summary>
    [HideIf("disableOnInteract")]
    public bool destroyOnInteract = false;

    [HideIf("destroyOnInteract")]
    public bool disableOnInteract = false;

    [Label("Hit To Interact")]
    public bool interactOnDestroy = false;

    public bool damageableByEnemy = false;

    public bool requireLOS = false;

    public bool onlyInteractFromFront = false;

    public bool displayShortcutNotification = true;

    public string soundOnActivate;

    public ProgressReaderBase.ChoiceEnum choice;

    // Interaction opens at canInteractBeforeTime and closes after canInteractAfterTime (fixed time)
    public float canInteractBeforeTime, canInteractAfterTime = float.MaxValue;

    // Restores its health instead of dying while the player is there
    public bool failSafe;

    public override Entity.TEAM team
    {
        get
        {
            return TEAM.VOID;
        }
    }

    [BoxGroup("Cutscene")]
    public bool activationCutscene;

    [BoxGroup("Cutscene")]
    public bool snapCutsceneCameraToCameraRotation;

    [BoxGroup("Cutscene")]
    [ShowIf("snapCutsceneCameraToCameraRotation")]
    public Transform cutsceneCameraRotator = null;

    [BoxGroup("Cutscene")]
    [ShowIf("activationCutscene")]
    public Transform cutsceneCameraTransform;

    [BoxGroup("Cutscene")]
    [ShowIf("activationCutscene")]
    public float cutsceneDuration;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (choice != ProgressReaderBase.ChoiceEnum.None)
        {
            if (ProgressReader.instance.GetItem(choice + name))
            {
                Destroy(gameObject);
            }
        }
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        if (team == TEAM.VOID)
        {
            return false;
        }

        return base.ProcessHitEvent(e);
    }

    public override bool interactable
    {
        get
        {
            // A hit-to-interact object needs health at or below 0, disableOnInteract must be
            // false, and fixed time must lie in the window; the defaults 0 and float.MaxValue keep
            // it open.
            return (!interactOnDestroy || health <= 0) && (!disableOnInteract && Time.fixedTime >= canInteractBeforeTime && canInteractAfterTime >= Time.fixedTime);
        }
    }

    public override bool destroyable
    {
        get
        {
            return interactOnDestroy && health <= 0;
        }
    }

    public override void Interact()
    {
        base.Interact();
        // For hit-to-interact objects, interacting also calls Die.
        if (interactOnDestroy)
        {
            Die();
        }
    }

    public override void OnSetHealth(float health)
    {
        base.OnSetHealth(health);
    }

    public bool IsAngleValid()
    {
        if (onlyInteractFromFront && Player.instance)
        {
            // Measured in the XZ plane between the object's backward direction and the line from
            // player to object: a player straight in front gives 0°, one behind 180°, and 75° or
            // more is rejected. Without the flag or a Player, any angle passes.
            if (Vector2.Angle(new Vector2(-transform.forward.x, -transform.forward.z), new Vector2(transform.position.x - Player.instance.transform.position.x, transform.position.z - Player.instance.transform.position.z)) >= 75f)
            {
                return false;
            }
        }

        return true;
    }

    public virtual void Activate()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(soundOnActivate, gameObject);

        if (activationCutscene)
        {
            CameraController.instance.AddCutscene(cutsceneCameraTransform, cutsceneDuration, 0.3f, 0f, snapCutsceneCameraToCameraRotation, cutsceneCameraRotator);
            // Checked before the key is recorded below, so the cutscene coroutine starts only when
            // the check returns None at that moment.
            if (ProgressReader.instance.CheckProgress(choice + name, ProgressReaderBase.ChoiceEnum.None) == ProgressReaderBase.ChoiceEnum.None)
            {
                StartCoroutine(CutsceneRoutine());
            }
        }
        if (choice != ProgressReaderBase.ChoiceEnum.None)
        {
            ProgressWriter.instance.SetItem(choice + name, choice, true);
        }
    }

    public IEnumerator CutsceneRoutine()
    {
        yield return new WaitForSeconds(cutsceneDuration);
        if (CameraController.instance.activeCutscene)
        {
            CameraController.instance.CutsceneComplete(true, 0.15f);
        }
        // After the cutscene an Alive object is restored to full health.
        if (choice == ProgressReaderBase.ChoiceEnum.Alive)
        {
            health = startingHealth;
            OnSetHealth(health);
        }
    }

    public override void Die(HitEvent killEvent)
    {
        // base.Die runs first, so its effects happen even when failSafe then refills health.
        base.Die(killEvent);

        // With a Player present, the progress and removal steps below are skipped.
        if (failSafe)
        {
            if (Player.instance)
            {
                health = startingHealth;
                OnSetHealth(health);
                return;
            }
        }

        // Only choices other than None and Default are recorded, when the key's check returns
        // Default, and on Level3 only after firstTimeHorseback is completed.
        if (choice != ProgressReaderBase.ChoiceEnum.None && choice != ProgressReaderBase.ChoiceEnum.Default)
        {
            if (ProgressReader.instance.CheckProgress(choice + name, ProgressReaderBase.ChoiceEnum.None) == ProgressReaderBase.ChoiceEnum.Default)
            {
                if (ProgressReader.instance.GetProgress("CurrentLevel") != "Level3" || ProgressReader.instance.GetCompleted("firstTimeHorseback"))
                {
                    ProgressWriter.instance.SetItem(choice + name, choice, true);
                }
            }
        }

        if (destroyOnInteract)
        {
            Destroy(gameObject);
        }
        if (disableOnInteract)
        {
            Destroy(gameObject);
        }
    }
}
