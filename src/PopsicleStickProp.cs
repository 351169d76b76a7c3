/*
 * A neutral prop that reacts only to melee hits whose source is on the player team: each such hit
 * starts a rise and applies damage. Rise slides the prop along world z by riseDistance over
 * riseTime.
 */
using UnityEngine;
using FMODUnity;
using System.Collections.Generic;
using Dreamteck.Splines;
using DG.Tweening;
using TMPro;
using System.Collections;
using System.Security.Cryptography.X509Certificates;

public class PopsicleStickProp : Entity
{
    public float riseDistance;
    public float riseTime;

    public override bool NeedsUpdate
    {
        get
        {
            return false;
        }
    }

    // A prop takes no side, as the shards do: the player's hits break it
    public override TEAM team
    {
        get
        {
            return TEAM.Neutral;
        }
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        // The source must exist; other hits return false and leave the prop as it is.
        if (e.source && e.source.team == TEAM.Player && e.damageType == HitEvent.DAMAGETYPE.MELEE)
        {
            StartCoroutine(Rise(riseTime));
            TakeDamage(e);
            return true;
        }
        return false;
    }
    public IEnumerator Rise(float time)
    {
        Vector3 startPos = transform.position;
        Vector3 endPos = transform.position + new Vector3(0f, 0f, riseDistance);
        float timeElapsed = 0f;
        // Each frame lerps by elapsed/time, so time 2 with 0.5 s elapsed moves a quarter of
        // riseDistance; a time of 0 skips the loop.
        while (timeElapsed < time)
        {
        transform.position =  Vector3.Lerp(startPos, endPos, timeElapsed / time);
        timeElapsed += Time.deltaTime;
        yield return null;
        }

    }
}
