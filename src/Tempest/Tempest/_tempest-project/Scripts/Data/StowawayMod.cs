/*
 * Pairs a modifier type with its value; FormerlySerializedAs still reads data saved as buffType.
 */
using System;
using UnityEngine;

[Serializable]
public struct StowawayMod
{
    [UnityEngine.Serialization.FormerlySerializedAs("buffType")] public StowawayModType stowawayModType;
    public float modValue;
}
