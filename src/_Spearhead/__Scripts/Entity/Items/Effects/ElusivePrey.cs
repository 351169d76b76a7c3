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

        if (player.pogoController.currentEntity == null)
        {
            if (player.mockResourceCount >= 200)
            {
                exists = false;
            }
            else
            {
                InkVariableChange(player.mockResourceCount);
            }
        }
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);
        if (player.mockResourceCount >= 200)
        {
            var flameStatusEffect = player.itemDatabase.flame;
            player.entityStatusEffects.AddStatusEffect(flameStatusEffect);
        }

        player.resources.ClearMockInk();
    }
}
