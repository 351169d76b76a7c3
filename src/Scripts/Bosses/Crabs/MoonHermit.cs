/*
 * A hermit mimic boss that stays uninteracted until its first aggro. That aggro runs an entry
 * routine: it eases a too-close player to 0.75 units away, turns the displacement prop off, flips
 * the hermit 180°, focuses the player on it and enters the Starting state. Only a later aggro pops
 * its shell and runs the base aggro. Hits are ignored until it has been interacted with and deal
 * five times damage while flipping. With the player ahead of it, it blocks and aims four joints at
 * the player. Death disables its hurtbox, reports the defeat and resets interacted.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class MoonHermit : HermitMimic
{
    [BoxGroup("Moon Hermit")] public bool hideUntilInteracted;

    public bool interacted = false;

    public Hurtbox hurtbox;

    public Collider[] collidersToDisableOnStartFight;

    public Transform playerSpawnTransform;

    public Transform cutsceneCameraTransform;
    public Transform cutsceneCameraTransform2;

    public Transform yeetPos;

    public float moonHermitAdditiveFloat;

    // The parts that turn to face the player while it blocks
    [System.Serializable]
    public class BlockJoint
    {
        public Transform forwardTransform;
    }

    public BlockJoint[] joints;

    public List<Behaviour> proxyHandlers;

    public UnityEvent onEnableBanter;

    public bool isHolding, isDeflatting, flipping, impossible, hasFloppedOut;

    // The player's attach point, brought level with the given transform
    public Vector3 FlatPlayerAttachPosition(Transform from)
    {
        // Keeps the joint's own height so the joint turns only horizontally toward the player's
        // focus point.
        Vector3 point = Player.instance.GetFocusPos();
        point.y = from.position.y;
        return point;
    }

    public override bool canBeFocused
    {
        // Focusable only when it is not holding or deflating, the screen is not fading and no
        // glory kill is running, and it is either at least 3 units from the main camera or
        // blocking.
        get { return !isHolding && !isDeflatting && !ScreenFader.isFading && !Player.gloryKill && (Vector3.Distance(transform.position, Camera.main.transform.position) >= 3f || blocking); }
    }

    public override void Awake()
    {
        base.Awake();

        // When hideUntilInteracted is set, Awake enables the displacement component and proxy
        // behaviours and sets the Grounded state.
        if (hideUntilInteracted)
        {
            MakeVisible();
        }

    }
    public override Character.CHARACTERWEIGHT weight
    {
        get
        {
            return Character.CHARACTERWEIGHT.hard;
        }
    }

    public override bool currentlySpearable
    {
        get { return !ScreenFader.isFading; }

    }

    public override bool interactable
    {
        // Interactable exactly while aggroed; Interact still does nothing until the entry routine
        // has set interacted.
        get
        {
            return aggro;
        }
    }

    public override void Interact()
    {
        if (!interacted) return;

        base.Interact();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void MakeVisible()
    {
        GetComponent<InstancedMeshGrassWindDisplacement>().enabled = true;
        // Enables every proxy behaviour in the list before switching to the Grounded state.
        proxyHandlers.ForEach(p => p.enabled = true);

        SetState("Grounded");
    }

    public override void TriggerMimic()
    {
        // Only an impossible hermit becomes aggroed by a mimic trigger.
        if (!impossible) return;
        aggro = true;
    }
    public IEnumerator EnterShellRoutine()
    {
        // A player nearer than 0.75 is eased toward a point exactly 0.75 units away; at a distance
        // of 0.5 the target is 0.25 further out. Each tween update covers only part of the gap.
        if (Vector3.Distance(Player.instance.transform.position, transform.position) < 0.75f)
        {
            float distance = Vector3.Distance(Player.instance.transform.position, transform.position);

            Vector3 fromDir = Player.instance.transform.position - transform.position;

            Vector3 targetPos = Player.instance.transform.position - fromDir.normalized * (distance - 0.75f);

            LeanTween.value(0, 1, 0.15f).setOnUpdate((v) =>
            {
                Player.instance.transform.position = Vector3.Lerp(Player.instance.transform.position, targetPos, v * Time.deltaTime * 2);

            });
        }


        MakeVisible();

        Quaternion rotation = transform.rotation;

        // Rotates 180° about its own up axis, interpolated from the captured start rotation over
        // 0.25 seconds.
        Quaternion targetRotation = Quaternion.AngleAxis(180, transform.up) * transform.rotation;

        LeanTween.value(0, 1, 0.25f).setOnUpdate((v) =>
        {
            transform.rotation = Quaternion.Lerp(rotation, targetRotation, v);
        });

        // MakeVisible enabled the displacement component just above; here its proxy renderer and
        // the component are turned off again.
        GetComponent<InstancedMeshGrassWindDisplacement>().proxyMeshRenderer.enabled = false;
        GetComponent<InstancedMeshGrassWindDisplacement>().enabled = false;
        hasFloppedOut = true;

        // From here on, Aggro takes the normal path, ProcessHitEvent accepts hits and Interact
        // works.
        interacted = true;

        Player.instance.SetFocusTarget(this);

        SetState("Starting");


        onEnableBanter?.Invoke();

        // StartCoroutine runs up to this first yield at once, so all of the setup above happens in
        // the frame Aggro is called.
        yield return null;
    }

    public override void Aggro()
    {
        // The first aggro only starts the entry routine; the base aggro and the shell pop wait for
        // a later call.
        if (!interacted)
        {
            StartCoroutine(EnterShellRoutine());
            return;
        }
        base.Aggro();

        // Pops a child Shell if one exists.
        Shell shell = GetComponentInChildren<Shell>();
        if (shell != null)
        {
            shell.Pop(this);
        }
    }

    public override void OnCollisionEnter(Collision coll)
    {
        // Collisions are handled only while holding.
        if (isHolding != true) return;

        base.OnCollisionEnter(coll);


    }

    public override void UpdateBlocking()
    {
        // A dot product above 0.8 means the player is within about 37° of its facing; the hermit
        // then blocks, and otherwise it stops blocking.
        if (Vector3.Dot((Player.instance.transform.position - transform.position).normalized, transform.forward) > 0.8f)
        {
            blocking = true;
            // The joints array needs at least four entries. While player controls are disabled the
            // joints aim at the flattened focus point; otherwise they aim at the player's
            // transform.
            if (Player.controlsDisabled)
            {
                joints[3].forwardTransform.forward = (FlatPlayerAttachPosition(joints[3].forwardTransform) - joints[3].forwardTransform.position).normalized;
                joints[2].forwardTransform.forward = (FlatPlayerAttachPosition(joints[2].forwardTransform) - joints[2].forwardTransform.position).normalized;
                joints[1].forwardTransform.forward = (FlatPlayerAttachPosition(joints[1].forwardTransform) - joints[1].forwardTransform.position).normalized;
                joints[0].forwardTransform.forward = (FlatPlayerAttachPosition(joints[0].forwardTransform) - joints[0].forwardTransform.position).normalized;
            }
            else
            {
                joints[3].forwardTransform.forward = (Player.instance.transform.position - joints[3].forwardTransform.position).normalized;
                joints[2].forwardTransform.forward = (Player.instance.transform.position - joints[2].forwardTransform.position).normalized;
                joints[1].forwardTransform.forward = (Player.instance.transform.position - joints[1].forwardTransform.position).normalized;
                joints[0].forwardTransform.forward = (Player.instance.transform.position - joints[0].forwardTransform.position).normalized;
            }

            // Editor-only rays of 2 units along each joint's new facing.
            Debug.DrawRay(joints[3].forwardTransform.position, joints[3].forwardTransform.forward * 2f);
            Debug.DrawRay(joints[2].forwardTransform.position, joints[2].forwardTransform.forward * 2f);
            Debug.DrawRay(joints[1].forwardTransform.position, joints[1].forwardTransform.forward * 2f);
            Debug.DrawRay(joints[0].forwardTransform.position, joints[0].forwardTransform.forward * 2f);

        }
        else
        {
            blocking = false;
        }
    }

    public override float aggroRadius
    {
        // Example: with an additive of 10 and a multiplier of 2 while holding, the radius is (40 +
        // 10) * 2 = 100.
        get { return (40f + moonHermitAdditiveFloat) * (isHolding ? BossFightManager.instance.bossRadiusMultipler : 1); }
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        // Hits are rejected outright before the entry routine has run.
        if (!interacted) return false;

        if (flipping)
        {
            // Multiplies the event's damage before the base processing applies it.
            e.damage *= 5;
        }

        return base.ProcessHitEvent(e);
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);

        hurtbox.enabled = false;

        BossFightManager.instance.DefeatBoss();

        // Cleared after death, so later hits are rejected and Interact does nothing.
        interacted = false;
    }
}
