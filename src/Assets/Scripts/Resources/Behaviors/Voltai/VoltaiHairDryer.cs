/*
 * Hair dryer appliance: once unplugged it takes its plug along, plays its Usage animation, floats
 * out and fires parryable projectiles at the player until activeTime runs down. Each shot is
 * credited to the boss, so the boss's own hit filter ignores these projectiles. After the last
 * shot it bakes the floated offset into its root and turns the animator off again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

using NaughtyAttributes;
using System;

public class VoltaiHairDryer : VoltaiAppliance
{
    [BoxGroup("Shoot Behavior")] public float maxTargetingRandomization;
    [BoxGroup("Shoot Behavior")] public Vector3 aimCorrection;
    [BoxGroup("Shoot Behavior")] public float waitBeforeShoot;
    [BoxGroup("Shoot Behavior")] public float waitAfterShoot;
    [BoxGroup("Shoot Behavior")] public Transform projectileSpawn;
    [BoxGroup("Shoot Behavior")] public ProjectileEntity projectile;
    [BoxGroup("Shoot Behavior")] public float projectileSpeed;
    [BoxGroup("Shoot Behavior")] public ParticleSystem particle;
    [BoxGroup("Shoot Behavior")] public Vector2 randomShootInterval;

    public Vector2 pivotAimClamp;
    public AnimationCurve extraHeightCurve;

    public override void Awake()
    {
        base.Awake();
        particle.gameObject.SetActive(false);
    }

    public override IEnumerator AttackRoutine(Voltai voltai)
    {
        this.voltai = voltai;
        // Reparents the plug onto the appliance and zeroes its transform, so it travels with the
        // dryer.
        plug.transform.parent = transform;
        plug.transform.localPosition = Vector3.zero;
        plug.transform.localScale = Vector3.one;
        plug.transform.localRotation = Quaternion.Euler(Vector3.zero);
        plug.anim.SetTrigger("idle");
        anim.enabled = true;

        anim.speed = 1;
        // Waits one frame after enabling the animator before playing Usage.
        yield return null;
        anim.Play("Usage");

        activeTime = UnityEngine.Random.Range(randomActiveTime.x, randomActiveTime.y);
        yield return ShootRoutine();
    }

    public override void Unplug()
    {
        base.Unplug();
    }

    #region Shoot Behavior
    public IEnumerator ShootRoutine()
    {
        FloatToIdlePosition();

        yield return new WaitForSeconds(waitBeforeShoot);

        particle.gameObject.SetActive(true);
        anim.SetBool("poking", true);
        particle.Play();

        while (activeTime > 0)
        {
            AimAtPlayer();

            Shoot();

            yield return new WaitForSeconds(UnityEngine.Random.Range(randomShootInterval.x, randomShootInterval.y));
            // Each shot costs a fixed 0.25, whatever the wait was. For example, activeTime 2
            // allows 8 shots.
            activeTime -= 0.25f;
        }

        particle.gameObject.SetActive(false);
        yield return new WaitForSeconds(waitAfterShoot);

        // Moves the root to where the animated child ended up and zeroes the child, so the dryer
        // stays in place when the animator is disabled.
        transform.position = anim.transform.position;
        anim.transform.localPosition = Vector3.zero;

        anim.enabled = false;
    }

    public void FloatToIdlePosition()
    {
        // Floats out to a fixed local offset over 3 s while turning, on yaw only, toward the
        // player.
        anim.transform.DOLocalMove(new Vector3(0.5f, 0, 1.5f), 3).SetEase(Ease.OutSine);
        anim.transform.DOLookAt(Player.instance.transform.position, 3, AxisConstraint.Y, Vector3.down);
    }

    public void AimAtPlayer()
    {
        anim.transform.LookAt((Player.instance.transform.position + aimCorrection), Vector3.up);
    }

    public void Shoot()
    {
        // Spawns one unit ahead of the barrel along the animated child's forward axis.
        var projectileCache = Instantiate(projectile, projectileSpawn.position + (anim.transform.forward), Quaternion.identity);
        projectileCache.health = 1;
        projectileCache.destroyOnHit = true;
        projectileCache.stick = false;
        projectileCache.canBeParried = true;
        projectileCache.gameObject.layer = LayerMask.NameToLayer("RPGEntityAndWorldTrigger");
        projectileCache.GetComponent<Entity>().HideActivatableUIIcon();
        projectileCache.source = voltai;
        CameraController.instance.targetGroup.AddMember(projectileCache.transform, 1, 1);
        voltai.Baseball_cache = projectileCache;

        var gridedEntity = projectileCache;
        // The launch direction is the animated child's up axis, not its forward.
        gridedEntity.velocity = anim.transform.up * projectileSpeed;
        AudioManager.PlayOneShot(voltai.toasterShoot);
    }
    #endregion
}
