/*
 * Refills heartkelp to the player's maximum on interaction, triggering Use on each active animator
 * and announcing the inventory change. At the maximum only the base interaction runs.
 */
using UnityEngine;

public class InfiniteHealItem : InteractableEntity
{
    public Animator[] attributes;

    public override void Interact()
    {
        base.Interact();
        if(CrabFile.current.inventoryData.GetAmount("Heartkelp") < Player.instance.heartkelpMax)
        {
            foreach (Animator a in attributes)
            {
                if (a.gameObject.activeInHierarchy)
                {
                    a.SetTrigger("Use");
                }
            }
            CrabFile.current.inventoryData.SetAmount("Heartkelp", Player.instance.heartkelpMax);
            CrabFile.current.inventoryData.OnInventoryUpdated();
        }
    }
}
