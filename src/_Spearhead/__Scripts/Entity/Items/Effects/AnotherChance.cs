/*
 * Swaps in its own eyes and the AnotherChance shell animation clip while applied, unless the
 * player has the power buff, in which case the Super clip is used instead.
 */
using UnityEngine;

public class AnotherChance : StatusEffect
{
    public Shell equippedShell;

    public Transform eyes;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
        // With the power buff active, only the base setup runs, and the visuals are left to
        // UpdateEffect.
        if (player.hasPowerBuff)
        {
            return;
        }

        equippedShell.eyes.gameObject.SetActive(false);

        eyes.gameObject.SetActive(true);

        RuntimeAnimatorController runtimeAnimatorController = player.animator.runtimeAnimatorController;
        // The override wraps whatever controller is current, which may itself be an earlier
        // override.
        AnimatorOverrideController animatorOverrideController = new AnimatorOverrideController(runtimeAnimatorController);

        animatorOverrideController[$"PlayerShell"] = Resources.Load($"Abilities/BasicShell/Clips/PlayerShell_AnotherChance") as AnimationClip;

        player.animator.runtimeAnimatorController = animatorOverrideController;
    }

    public override void UpdateEffect(Entity target)
    {
        // A new override controller is built every frame while the buff lasts.
        if (player.hasPowerBuff)
        {
            eyes.gameObject.SetActive(false);

            RuntimeAnimatorController runtimeAnimatorController = player.animator.runtimeAnimatorController;
            AnimatorOverrideController animatorOverrideController = new AnimatorOverrideController(runtimeAnimatorController);

            animatorOverrideController[$"PlayerShell"] = Resources.Load($"Abilities/BasicShell/Clips/PlayerShell_Super") as AnimationClip;

            player.animator.runtimeAnimatorController = animatorOverrideController;
        }
    }

    /// <summary>
    /// Removal does nothing here, not even call the base method.
    /// </summary>
    public override void OnRemoved(Entity target)
    {
    }
}
