/*
 * On explosion it spawns a gunk puddle half a unit along its up axis. For globs not fired by the
 * player, it also announces the puddle through the detonate-glob event.
 */
using DG.Tweening;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GlobProjectile : ProjectileEntity
{
    public GameObject gunkPuddle;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Explode()
    {
        base.Explode();
        GunkPuddle puddle = Instantiate(gunkPuddle, transform.position + (transform.up * 0.5f), Quaternion.identity).GetComponent<GunkPuddle>();

        if(source != Player.instance)
        {
            EventManager.instance.TriggerDetonateGlob(puddle);
        }
    }
}
