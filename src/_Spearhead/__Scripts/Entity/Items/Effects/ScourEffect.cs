/*
 * Scour form of sludge effects. On apply it caches the target as a Player and tints its renderer
 * green, fading back to white over half a second, and after one second stops counting stacks. It
 * also zeroes decayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScourEffect : StatusEffect
{
    public const string tintColor = "_TintColor";

    public Player player;
    public float damagePerSecond;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);

        // The cast gives null for a target that isn't a Player, and the tint coroutine needs it.
        player = target as Player;
        target.StartCoroutine(TintScour(true));

        target.Invoke(() => stacksAsCount = false, 1.0f);
        decayTime = 0;
    }

    public IEnumerator TintScour(bool adding)
    {
        // Only true is passed here, giving the half-second fade, and a value of false would
        // stretch it to ten seconds.
        float time = adding ? 0.5f : 10;
        float activeTime = time;

        while (true)
        {
            var rend = player.GetComponentInChildren<Renderer>();
            rend.material.SetColor(tintColor, Color.Lerp(Color.white, new Color32(53, 170, 53, 255), activeTime / time));

            activeTime -= Time.smoothDeltaTime;

            if (activeTime <= 0)
            {
                break;
            }

            yield return null;
        }
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);

    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);
    }
}
