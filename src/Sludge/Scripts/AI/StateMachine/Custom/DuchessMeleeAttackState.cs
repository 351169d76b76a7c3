/*
 * Melee attack state that is valid only when the base checks pass and isDragging is set, or the
 * debug flag bypasses the dragging check.
 */
using NaughtyAttributes;

public class DuchessMeleeAttackState : MeleeAttackState
{
    [BoxGroup("Duchess Specific")]
    public bool isDragging;

    [BoxGroup("Duchess Specific")]
    public bool debugIgnoreWhetherDragging = false;

    public override bool StateIsValid()
    {
        return base.StateIsValid() && (isDragging || debugIgnoreWhetherDragging);
    }
}
