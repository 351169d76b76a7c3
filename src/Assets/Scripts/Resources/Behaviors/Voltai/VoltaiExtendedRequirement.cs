/*
 * Lets an AI state run only when the boss's rangeExtended flag matches requireExtended.
 */
using UnityEngine;

using NaughtyAttributes;

public class VoltaiExtendedRequirement : AIStateValidityCheck
{
    [Required] public Voltai voltai;
    public bool requireExtended;

    public override bool MeetsRequirement()
    {
        return voltai.rangeExtended == requireExtended;
    }
}
