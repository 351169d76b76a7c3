// A change a spawned projectile starts with (added to its hitbox's knockback...)
public class ModifierV2
{
    public ModifierType type;
    public float value;
}
