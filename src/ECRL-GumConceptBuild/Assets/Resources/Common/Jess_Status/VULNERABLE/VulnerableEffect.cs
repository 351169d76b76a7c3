/*
 * Status effect that, once applied, listens for HitEvents and, on a valid hit on its first
 * affected entity, calls ApplyMelt on that entity's MeltableItem if the object is active and has
 * one. Applying also instantiates the configured vulnerable effects object, keeping its Renderer;
 * removal hides it.
 */
using UnityEngine;

public class VulnerableEffect : StatusEffect
{
    public Renderer vulnerableRenderer;
    public SkinnedMeshRenderer vulnerableSMR;
    public SkinnedMeshRenderer originalSMR;

    public override void SubscribeToEvents()
    {
        target.Subscribe<HitEvent>(ModifyHitEvent);
    }

    public override void UnsubscribeFromEvents()
    {
        target.Unsubscribe<HitEvent>(ModifyHitEvent);
    }

    public void ModifyHitEvent(HitEvent e)
    {
        if (affectedEntities.Count > 0 && e.target == affectedEntities[0] && e.hitValid == true)
        {
            Debug.Log("vuln applying melt to items");
            MeltableItem meltableItem;
 
            if (e.target.gameObject.activeInHierarchy && e.target.gameObject.TryGetComponent<MeltableItem>(out meltableItem))
            {
                meltableItem.ApplyMelt(e.target);
            }
        }
    }
    
    public override void UpdateEffect(Entity target)
    {

    }

    public override void OnApplied(Entity target)
    {
        // Subscribes through the target field, not this method's parameter, so that field must
        // already be set.
        SubscribeToEvents();
        GameObject customEffects = CustomEffectsManager.instance.hunterVulnerableEffects.target;
        if (customEffects != null)
        {
            customEffects = UnityEngine.Object.Instantiate(customEffects);
            vulnerableRenderer = customEffects.GetComponent<Renderer>();
            vulnerableSMR = vulnerableRenderer as SkinnedMeshRenderer;
        }
    }

    public override void OnRemoved(Entity target)
    {
        if (vulnerableRenderer != null)
            vulnerableRenderer.gameObject.SetActive(false);
        target.statusEffects.RemoveStatusEffect(this);
    }

}
