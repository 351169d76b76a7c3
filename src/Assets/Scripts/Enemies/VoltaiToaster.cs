/*
 * Runs a toaster appliance that floats to a rest point on Awake and fires toast projectiles at the
 * player for the Voltai boss. AttackRoutine holds the full attack. After waits and two sounds, it
 * fires once from toastSpot1 and once from toastSpot2, each aimed at the player's
 * OverChestControlNode at toastVelocity. It then waits and clears the boss's pluggedAppliance and
 * attacking fields. Unplugging sends the boss to its VoltaiDeath state.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;

public class VoltaiToaster : VoltaiAppliance
{
    [BoxGroup("Toaster Behavior")]
    public Transform massager;
    [BoxGroup("Toaster Behavior")]
    public Vector3 floatOffset;
    [BoxGroup("Toaster Behavior")]
    public float waitBeforeShoot;
    [BoxGroup("Toaster Behavior")]
    public float waitAfterShoot;
    [BoxGroup("Toaster Behavior")]
    public bool attacking;
    [BoxGroup("Toaster Behavior")]
    public Collider mainCollider;
    [BoxGroup("Toaster Behavior")]
    public ProjectileEntity toast;
    [BoxGroup("Toaster Behavior")]
    public Transform toastSpot1;
    [BoxGroup("Toaster Behavior")]
    public Transform toastSpot2;
    [BoxGroup("Toaster Behavior")]
    public float toastShotYield1;
    [BoxGroup("Toaster Behavior")]
    public float toastShotYield2;
    [BoxGroup("Toaster Behavior")]
    public float toastVelocity;

    public int toastsShot;
    public Transform[] floatPoints, restPoints;

    public override void Awake()
    {
        base.Awake();
        FloatToIdlePosition();
    }
    public override IEnumerator AttackRoutine(Voltai voltai)
    {
        attacking = true;
        yield return new WaitForSeconds(waitBeforeShoot);

        AimAtPlayer();

        AudioManager.PlayOneShot("event:/Robin/BossSounds/Voltai_Toaster/Idle_to_Engaged", transform.position);
        yield return new WaitForSeconds(0.5f);
        AudioManager.PlayOneShot("event:/Robin/BossSounds/Voltai_Toaster/Ready", transform.position);
        yield return new WaitForSeconds(0.4f);

        toastsShot = 0;

        GameManager.instance.AddRumble(0.25f, 0.1f);

        // ShootToast raises toastsShot, so this loop runs exactly twice. At 0 it fires from
        // toastSpot1, at 1 from toastSpot2, with toastShotYield1 seconds after each shot.
        while (toastsShot < 2)
        {
            if(toastsShot == 0)
                ShootToast(toastSpot1);
            else if(toastsShot == 1)
                ShootToast(toastSpot2);

            yield return new WaitForSeconds(toastShotYield1);
        }

        yield return new WaitForSeconds(toastShotYield2);

        attacking = false;

        GameManager.instance.AddRumble(0.15f, 0.2f);

        yield return new WaitForSeconds(waitAfterShoot);

        // Both boss fields are cleared only after waitAfterShoot has also passed.
        voltai.pluggedAppliance = null;
        voltai.attacking = false;
    }

    public IEnumerator ShootRoutine()
    {
        // This waits one second, then fires a single shot from toastSpot1 with a stronger rumble,
        // which also raises toastsShot.
        yield return new WaitForSeconds(1f);
                GameManager.instance.AddRumble(0.5f, 0.15f);
        ShootToast(toastSpot1);
    }
    public override void Unplug()
    {
        voltai.SetState("VoltaiDeath");
    }

    public void ShootToast(Transform toastSpot)
    {
        ProjectileEntity t = Instantiate(toast, toastSpot.position, transform.localRotation);
        t.transform.localRotation = transform.localRotation;
        // Launch gets a zero vector, and the Rigidbody velocity set just after gives the toast its
        // actual heading from the spawn point toward the player.
        t.Launch(voltai, Vector3.zero);
        t.GetComponentInChildren<Rigidbody>().velocity = (Player.instance.OverChestControlNode.position - t.transform.position).normalized * toastVelocity;
        GameManager.instance.AddRumble(0.25f, 0.1f);
        toastsShot++;
    }

    public void FloatToAttackPosition()
    {
        // The toaster moves over one second to floatPoints[0] plus floatOffset while turning
        // toward where the player is at the moment of the call.
        this.transform.DOLocalMove(floatPoints[0].position + floatOffset, 1f);
        this.transform.DORotateQuaternion(Quaternion.LookRotation((Player.instance.OverChestControlNode.position - transform.position).normalized, Vector3.up), 1f);
    }

    public void FloatToIdlePosition()
    {
        // This runs from Awake, so restPoints needs an entry before the object wakes.
        this.transform.DOLocalMove(restPoints[0].position, 1f);
    }

    public void AimAtPlayer()
    {
        this.transform.rotation = Quaternion.LookRotation((Player.instance.OverChestControlNode.position - transform.position).normalized, Vector3.up);
    }
}
