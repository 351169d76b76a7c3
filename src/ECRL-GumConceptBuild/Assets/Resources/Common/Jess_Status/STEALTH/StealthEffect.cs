/*
 * Status effect that starts its target's invisibility coroutine when applied and does nothing on
 * removal.
 */
using System.Collections;

public class StealthEffect : StatusEffect
{
    public override void OnApplied(Entity target)
    {
        target.StartInvisibiltyCo();
    }

    public IEnumerator StealthRoutine()
    {
        yield return true;
    }
    
    public override void OnRemoved(Entity target)
    {
    }

}
