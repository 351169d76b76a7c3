/*
 * Plays a sound and shows a front block visual while the player is fortified. Tween grows the
 * particle length scale toward 0.3 and fades opacity to 1 over fortifyFrontBlockCooldown, and
 * UpdateEffect writes the opacity into the material each frame. FlashFortify counts each block,
 * spawns a block effect beside the model and grants focus from the third block on.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class Fortify : StatusEffect
{
    public bool blocking;

    public const string opacityString = "_Opacity";
    public float opacity;

    public Player player;
    public ParticleSystemRenderer psr;

    public Tween scaleTween;
    public Tween opacityTween;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
        AudioManager.PlayOneShot("playerFortify", player.transform.position);

        // The fortified flag is refreshed only in the owner's next Update, after OnApplied has
        // already run, so the first tween must be forced.
        Tween(true);
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);

        psr.material.SetFloat(opacityString, opacity);
    }

    public void Tween(bool forceBlockEffect = false)
    {
        if (scaleTween != null)
        {
            // Only the scale tween is killed before restarting; the opacity tween keeps running
            // until replaced.
            scaleTween.Kill();
        }

        if (!player.entityStatusEffects.fortified && !forceBlockEffect)
        {
            return;
        }

        scaleTween = DOTween.To(() => psr.lengthScale, x => psr.lengthScale = x, 0.3f, player.fortifyFrontBlockCooldown);

        opacityTween = DOTween.To(() => opacity, x => opacity = x, 1.0f, player.fortifyFrontBlockCooldown)
            .SetEase(Ease.InSine);
    }

    public void FlashFortify(HitEvent e)
    {
        ++player.blocksCount;
        player.KillBlockTimer();

        GameObject block = Instantiate(player.blockEffect, player.model.transform);

        Vector3 offset = e.target.transform.position - player.model.transform.position;
        // The offset points from the player to the hit target and is taken into that target's
        // local space.
        offset = e.target.transform.InverseTransformDirection(offset.normalized);

        if (e.source != null)
        {
            offset = new Vector3(EntityExtensions.Direction.Get(offset), offset.y, 0);
        }

        // The effect is pushed five times the offset sideways and half of it upward.
        block.transform.localPosition += new Vector3(offset.x * 5, offset.y / 2.0f, 0);

        AudioManager.PlayOneShot("playerFortifyHit", player.transform.position);

        // Every block from the third onward adds focus again.
        if (player.blocksCount >= 3)
        {
            player.entityStatusEffects.AddStatusEffect(player.itemDatabase.focus);
        }
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);
    }
}
