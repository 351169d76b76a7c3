/*
 * Fetches the drunk post-processing profile's LensDistortion settings on apply, adding them if
 * missing, and subscribes a hit handler whose body is empty.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DrunkenClaw : StatusEffect
{
    public float damageMultiplier;
    public LensDistortion distortion;
    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);

        PostProcessProfile profile = CameraController.instance.drunkPostProcessing.profile;
        // TryGetSettings leaves distortion unset when the profile has none, and the check below
        // then adds the settings.
        profile.TryGetSettings(out distortion);
        if (!distortion)
        {
            distortion = profile.AddSettings<LensDistortion>();
        }
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);
    }

    public override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        target.Subscribe<HitEvent>(TryAdjustHitDamage);
    }

    public override void UnsubscribeFromEvents()
    {
        base.UnsubscribeFromEvents();
        target.Unsubscribe<HitEvent>(TryAdjustHitDamage);
    }

    public override void OnRemoved(Entity target)
    {
    }

    public void TryAdjustHitDamage(HitEvent e)
    {
    }
}
