using UnityEngine;

public class Probiotic : StatusEffect
{
    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);

        if (player.resources.currentResourceCount < 90 && timeToDecay > 0)
        {
            player.resources.currentResourceCount += 0.3f;
        }

        if (player.governor.disabled)
        {
            timeToDecay = 4;
        }
    }

    public override void OnRemoved(Entity target)
    {

    }
}
