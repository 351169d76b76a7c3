/*
 * Unlock identifiers spaced in hundreds; OldWorldWhorl and HeartkelpSprout share 600.
 */
using UnityEngine;

public enum SkillWorldUnlocks
{
    BasicFork = 100,
    String = 200,
    BarbedHooks = 300,
    LurePouch = 400,
    BloodstarLimb = 500,
    OldWorldWhorl = 600,
    HeartkelpSprout = 600,
    TrashIsland_All = 700
}
