/// <summary>
/// Deals damagePerSecond to its target as a hit tick from swarmite on each UpdateEffect call; the
/// empty Stack and Unstack keep re-application from raising displayCount.
/// </summary>
public class SwarmiteLatchEffect : StatusEffect
{
    public float damagePerSecond;
    public float speedModifier;
    public Entity swarmite;

    public override void UpdateEffect(Entity target)
    {

        Hitbox.DamageHitTick(target.gameObject, damagePerSecond, swarmite, float.MaxValue,"SwarmiteGoopTick");
    }

    public override void Stack(Entity target) { }

    public override void Unstack(Entity target) { }
}
