/*
 * Electric projectile that remembers the entity it last hit. On break it starts
 * SearchForNextRoutine, which un-culls that entity and sphere-casts forward for a next target. If
 * no target is found, the projectile destroys itself. Otherwise it shows electrocute FX at the hit
 * entity's center, holds them 1 s, then shrinks them away. SearchRoutine re-picks a homing target
 * each frame for maxSearchTime. Each physics step damps vertical velocity.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class EelectrocuteProjectileEntity : ProjectileEntity
{
    [BoxGroup("Eelectrocute")] public float homingTargetRadius;

    [BoxGroup("Eelectrocute")] public ParticleSystem electrocuteFX;
    [BoxGroup("Eelectrocute")] public float electrocuteFXSize;

    [BoxGroup("Eelectrocute")] public float maxSearchTime;
    [BoxGroup("Eelectrocute")] public float homingIncreaseRate;
    public RaycastHit hitInfo;

    public float searchTime;

    public Entity theGuyYouJustHit;

    public override void OnEnable()
    {
        SubscribeToOnHit();
    }

    public IEnumerator SearchRoutine()
    {
        searchTime = Time.time;
        while (Time.time < searchTime + maxSearchTime)
        {
            PickHomingTarget(Search());
            yield return 0;
        }
    }

    public IEnumerator SearchForNextRoutine(HitEvent e)
    {
        // Prefers the recorded hit; e.target is read only when none was recorded.
        Entity toSearch = theGuyYouJustHit != null ? theGuyYouJustHit : e.target;
        toSearch.culled = false;

        Entity target = Search();
        yield return 0;
        if (target == null) { Destroy(gameObject); yield break; }

        ParticleSystem electrocuteFX_Instance = Instantiate(electrocuteFX);
        electrocuteFX_Instance.transform.position = toSearch.GetCenter();
        yield return new WaitForSeconds(1f);
        // t falls from 1 at 3 per second, so the shrink takes about 0.33 s, with scale t ×
        // electrocuteFXSize.
        for (float t = 1f; t > 0f; t -= Time.deltaTime * 3f)
        {
            electrocuteFX_Instance.transform.localScale = new Vector3(t, t, t) * electrocuteFXSize;
            yield return 0;
        }
        Destroy(electrocuteFX_Instance.gameObject);

    }

    public override void BreakOnHit()
    {
        StartCoroutine(SearchForNextRoutine(null));
    }

    public Entity Search()
    {
        if (Physics.SphereCast(transform.position, homingTargetRadius, transform.forward, out hitInfo, 1000, layerMask))
        {
            Hurtbox hurtbox = hitInfo.collider.GetComponentInParent<Hurtbox>();

            if (hurtbox != null && hurtbox.rootEntity != null)
            {
                // Any rooted hurtbox counts before the first hit. After that, the target must
                // differ in team from the last hit and not be Player-team.
                if (theGuyYouJustHit == null || (hurtbox.rootEntity.team != theGuyYouJustHit.team && hurtbox.rootEntity.team != ProjectileEntity.TEAM.Player))
                {
                    return hurtbox.rootEntity;
                }
            }
        }
        return null;
    }

    public void PickHomingTarget(Entity target)
    {
        if (target != null)
        {
            homingTarget = target;
            Home();
        }
    }

    public override void FixedUpdate()
    {
        // Runs on every step, so vertical speed decays geometrically: 10 becomes 3.5, then 1.225.
        velocity = Vector3.Scale(velocity, new Vector3(1f, 0.35f, 1f));
        base.FixedUpdate();
    }

    public override void HitSomething(HitEvent e)
    {
        theGuyYouJustHit = e.target;
        base.HitSomething(e);
    }
}
