// The hitbox of the player's slam: what it hits is parried
public class SlamParryHitbox : Hitbox
{
    public override void ConfirmHit(HitEvent e)
    {
        base.ConfirmHit(e);
        e.target.GetParried(e);
    }
}
