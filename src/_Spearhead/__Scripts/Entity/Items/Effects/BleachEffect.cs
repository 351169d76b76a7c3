/*
 * Forces the player's bleach state while applied and sets its linger to bleachTime; removal clears
 * both.
 */
using UnityEngine;
using Steamworks;

public class BleachEffect : StatusEffect
{
    public Player player;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);

        player.forceBleach = true;
        player.bleachLinger = player.bleachTime;
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);

        player.forceBleach = false;
        player.bleachLinger = 0f;
    }

    /// <summary>
    /// The empty override skips the base per-frame update.
    /// </summary>
    public override void UpdateEffect(Entity target)
    {
        //do nothing
    }
}
