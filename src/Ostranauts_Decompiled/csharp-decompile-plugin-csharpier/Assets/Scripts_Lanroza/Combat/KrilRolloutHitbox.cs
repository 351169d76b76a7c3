/// <summary>
/// A Hitbox subtype that adds no members of its own.
/// </summary>
public class KrilRolloutHitbox : Hitbox
{
}
