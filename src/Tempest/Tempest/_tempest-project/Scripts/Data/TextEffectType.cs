/*
 * Seven text effect kinds, numbered implicitly from zero in listed order.
 */
using UnityEngine;

public enum TextEffectType
{
    Jitter,
    Sine,
    Gunk,
    Umami,
    MegaJitter,
    Whorl,
    Bleached
}
