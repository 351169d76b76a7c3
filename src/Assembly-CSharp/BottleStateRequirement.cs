/*
 * Lets an AI state count as valid only while the bruiser's broken state equals isBroken and it has
 * not rooted.
 */
using UnityEngine;

public class BottleStateRequirement : AIStateValidityCheck
{
    public BottleBruiser bruiser;
    public bool isBroken;

    public override bool MeetsRequirement()
    {
        return bruiser.isBroken == isBroken && bruiser.hasRooted == false;
    }
}
