/*
 * Ranged counterpart: valid only when the base checks pass and isDragging is false.
 */
using NaughtyAttributes;

public class DuchessRangedAttackState : RangedAttackState 
{
    [BoxGroup("Duchess Specific")]
    public bool isDragging;
    public override bool StateIsValid() 
    {
        return base.StateIsValid() && isDragging == false;
    }
}
