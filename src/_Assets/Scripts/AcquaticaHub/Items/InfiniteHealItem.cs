using UnityEngine;

public class InfiniteHealItem : InteractableEntity
{
    public override void Interact()
    {
        base.Interact();
        if(MoonSnailShell.me.hit.healthState.slotCount < MoonSnailShell.me.hit.healthState.maxSlotCount)
        {
            foreach (Animator a in attributes)
            {
                if (a.gameObject.activeInHierarchy)
                {
                    a.SetTrigger("Use");
                }
            }
            MoonSnailShell.me.hit.healthState.slotCount = MoonSnailShell.me.hit.healthState.maxSlotCount;
            MoonSnailShell.me.hit.healthState.DeclareEvent(HealthState.StateEvent.CreatureDamaged, null);
        }
    }
}
