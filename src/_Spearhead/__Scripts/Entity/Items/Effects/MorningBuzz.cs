/*
 * Applying resets the ink variable to 0 without calling the base setup.
 */
using UnityEngine;

public class MorningBuzz : StatusEffect
{
    public override void OnApplied(Entity target)
    {
        InkVariableChange(0);

    }

    public override void OnRemoved(Entity target)
    {

    }
}
