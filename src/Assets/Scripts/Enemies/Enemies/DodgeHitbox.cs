/// <summary>
/// Hitbox that also refuses every hit while its own entity is invincible.
/// </summary>
public class DodgeHitbox : Hitbox
{
    public override bool CanHit(Entity otherEntity)
    {
        if(!base.CanHit(otherEntity)) return false;
        
        if (entity.isInvincible) return false;
        return true;
    }
}
