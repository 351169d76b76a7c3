/*
 * While the player has no focus target, mirrors reserved umami into the ink variable and removes
 * itself once 200 is reserved. Removal at 200 or more grants the flame effect, and the reserve is
 * always zeroed.
 */
using UnityEngine;
public class ElusivePrey : StatusEffect
{
    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
        InkVariableChange(200);
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);

        if (player.focusTarget == null)
        {
            if (player.umamiMeter.reservedUmami >= 200)
            {
                player.entityStatusEffects.RemoveStatusEffect(this);
            }
            else
            {
                // The reserve is truncated to an int before being written.
                InkVariableChange((int)player.umamiMeter.reservedUmami);
            }
        }
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);
        // This check must come before the reset below, otherwise the flame effect could never be
        // granted.
        if (player.umamiMeter.reservedUmami >= 200)
        {
            var flameStatusEffect = player.itemDatabase.flame;
            player.entityStatusEffects.AddStatusEffect(flameStatusEffect);
        }

        player.umamiMeter.reservedUmami = 0;
    }
}
