/*
 * Size tiers where None is the same value as PlusPlusPlus (3), so Giant is 4.
 */
using UnityEngine;

public enum StowawaySize
{
    Basic, //0
    Plus, //1
    PlusPlus, //2
    PlusPlusPlus, //3
    None = PlusPlusPlus, //3
    Giant, //4
    Small //5
}
