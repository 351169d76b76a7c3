using System;

// A part of an entity that can be struck: its onHit listeners hear every hit it takes.
public class DestructibleObject : Entity
{
    public event Action<HitEvent> onHit;

    public override bool ProcessHitEvent(HitEvent e)
    {
        onHit?.Invoke(e);
        return base.ProcessHitEvent(e);
    }
}
