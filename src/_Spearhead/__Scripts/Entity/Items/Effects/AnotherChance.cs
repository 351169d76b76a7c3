using UnityEngine;

public class AnotherChance : StatusEffect
{
    public Shell equippedShell;

    public Transform eyes;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
        if (player.super.superCharged)
        {
            return;
        }

        equippedShell.eyes.gameObject.SetActive(false);

        eyes.gameObject.SetActive(true);

        RuntimeAnimatorController runtimeAnimatorController = player.skinMeshes.anim.runtimeAnimatorController;
        AnimatorOverrideController animatorOverrideController = new AnimatorOverrideController(runtimeAnimatorController);

        animatorOverrideController[$"PlayerShell"] = Resources.Load($"Abilities/BasicShell/Clips/PlayerShell_AnotherChance") as AnimationClip;

        player.skinMeshes.anim.runtimeAnimatorController = animatorOverrideController;
    }

    public override void UpdateEffect(Entity target)
    {
        if (player.super.superCharged)
        {
            eyes.gameObject.SetActive(false);

            RuntimeAnimatorController runtimeAnimatorController = player.skinMeshes.anim.runtimeAnimatorController;
            AnimatorOverrideController animatorOverrideController = new AnimatorOverrideController(runtimeAnimatorController);

            animatorOverrideController[$"PlayerShell"] = Resources.Load($"Abilities/BasicShell/Clips/PlayerShell_Super") as AnimationClip;

            player.skinMeshes.anim.runtimeAnimatorController = animatorOverrideController;
        }
    }

    public override void OnRemoved(Entity target)
    {
    }
}
