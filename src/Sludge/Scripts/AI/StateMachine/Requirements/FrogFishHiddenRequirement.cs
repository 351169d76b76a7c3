/*
 * Passes when the frog fish's hidden flag equals requireHidden, whether true or false.
 */
using UnityEngine;

public class FrogFishHiddenRequirement : AIStateValidityCheck
{
    public FrogFish frogFish;
    public bool requireHidden;

    public override bool MeetsRequirement()
    {
        return frogFish.hidden == requireHidden;
    }
}
