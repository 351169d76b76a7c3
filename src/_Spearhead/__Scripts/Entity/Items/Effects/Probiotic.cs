/*
 * While umami is below 90 and decayTime is positive, adds 0.3 umami each frame. While controls are
 * disabled it pins decayTime at 4.
 */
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

        if (Player.instance.umami < 90 && decayTime > 0)
        {
            Player.instance.ChangeUmami(0.3f);
        }

        if (Player.controlsDisabled)
        {
            decayTime = 4;
        }
    }

    public override void OnRemoved(Entity target)
    {

    }
}
