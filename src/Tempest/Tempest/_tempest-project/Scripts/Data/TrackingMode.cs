/*
 * Tracking modes with explicit values 0 to 10, so reordering keeps their numbers.
 */
using UnityEngine;

public enum TrackingMode
{
    Uninitialized=0,
    DoNothing=1,
    Default=2,
    DeathPit=3,
    Aiming=4,
    Climbing=5,
    Platforming=6,
    JuicedSpearThrow=7,
    Fishing=8,
    Grappling=9,
    Focusing=10,
}
