/*
 * Picking up the egg kills its running transform tweens and disables its sphere collider. It then
 * waits 0.75 seconds in a DOTween sequence targeted at the transform, and after that obtains the
 * item, opens the egg-hatch cutscene and destroys itself.
 */
using DG.Tweening;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HealthyEgg : Item
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Interact()
    {
        base.Interact();

        DOTween.Kill(transform);

        if(TryGetComponent(out SphereCollider col))
        {
            col.enabled = false;
        }

        PlayPickupAnimation();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void PlayPickupAnimation()
    {
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.75f);

        s.AppendCallback(() =>
        {
            ObtainItem();
        });

        s.SetTarget(transform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ObtainItem()
    {
        base.ObtainItem();
        GameManager.instance.OpenEggHatchCutscene();

        Destroy(gameObject);
    }
}
