// An immunity to the hits of one source (any, if null) in one damage context (parries, or all else), for a time
public class SourceImmunity
{
    public string name;
    public Entity source;
    public float time, endTime;
    public HitEvent.DamageContext damageContext;

    public bool Covers(HitEvent e)
    {
        return (source == null || e.source == source) && (damageContext == HitEvent.DamageContext.PARRY) == (e.damageType == HitEvent.DAMAGETYPE.PARRY);
    }
}
