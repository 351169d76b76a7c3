/*
 * Gunk form of sludge. On apply it tints the entity gunk-green, fading back to white over half a
 * second, and after one second stops counting stacks. It also zeroes decayTime. Its speed and jump
 * multipliers grow with the number of gunk instances on the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunkEffect : Sludge
{
    public const string tintColor = "_TintColor";

    public float damagePerSecond;
    public int maxStack;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);

        target.StartCoroutine(TintGunk(true));

        target.Invoke(() => stacksAsCount = false, 1.0f);
        decayTime = 0;
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);
        
    }

    public IEnumerator TintGunk(bool adding)
    {
        float time = adding ? 0.5f : 10;
        float activeTime = time;

        while (true)
        {
            // The renderer is looked up on the Character cached by the base OnApplied.
            var rend = c.GetComponentInChildren<Renderer>();
            // With t = activeTime / time running from 1 down to 0, the tint starts as the full
            // gunk colour and ends at white.
            rend.material.SetColor(tintColor, Color.Lerp(Color.white, new Color32(173, 189, 53, 255), activeTime / time));

            activeTime -= Time.smoothDeltaTime;

            if (activeTime <= 0)
            {
                break;
            }

            yield return null;
        }
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);
    }

    public override float speedMultiplier
    {
        get
        {
            int count = p.entityStatusEffects.GetAllEffectsOfType(typeof(GunkEffect)).Count;
            // Example: with maxStack 100, one instance gives 1 / 50 = 0.02 and two give 2 / 100 =
            // 0.02.
            int maxCount = count == 1 ? p.itemDatabase.gunk.maxStack - 50 : p.itemDatabase.gunk.maxStack;

            return (float)count / maxCount;
        }
    }

    public override float jumpMultiplier
    {
        get
        {
            // This scans every entity each time it is read, counting names that contain the text
            // Gunk?.
            int absCount = Entity.ALL_ENTITIES.FindAll(x => x.name.Contains("Gunk?")).Count;

            int count = p.entityStatusEffects.GetAllEffectsOfType(typeof(GunkEffect)).Count;

            // The reduced divisor applies only when exactly one instance is present and more than
            // two such entities exist.
            int maxCount = count == 1 && absCount > 2 ? p.itemDatabase.gunk.maxStack - 50 : p.itemDatabase.gunk.maxStack;

            return (float)count / maxCount;
        }
    }
}
