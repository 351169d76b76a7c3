/*
 * Every override is empty, so the effect works only through its presence, read as the owner's
 * juggernaut flag.
 */
using UnityEngine;

public class Juggernaut : StatusEffect
{
    public Player player;

    public override void OnApplied(Entity target)
    {

    }

    public override void UpdateEffect(Entity target)
    {

    }

    public override void OnRemoved(Entity target)
    {

    }
}
