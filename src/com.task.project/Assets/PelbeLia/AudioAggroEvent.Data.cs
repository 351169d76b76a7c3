/*
 * Holds the data of one audio aggro event: its type, volume band, source entity and position, and
 * a suspicion rate, each stored in a public field with a matching property whose accessors are
 * kept from inlining, plus a radius derived from the volume.
 */
using FMODUnity;
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

public partial class AudioAggroEvent
{
    public enum Type
    {
        PlayerSound,
        EnemyShout,
        EnemyAlert
    }

    /// <summary>
    /// Members step by 10 from Silent at 0 to Loud at 40, so casting to int gives those numbers.
    /// </summary>
    public enum Volume
    {
        Silent = 0,
        Quiet = 10,
        MediumQuiet = 20,
        MediumLoud = 30,
        Loud = 40,
    }

    /// <summary>
    /// Code can write this field directly or through the volume property, since both share one
    /// storage.
    /// </summary>
    public Volume volumeValue;

    public Volume volume
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => volumeValue;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => volumeValue = value;
    }

    public Entity sourceEntity;

    public Entity source
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => sourceEntity;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => sourceEntity = value;
    }

    public Vector3 sourcePositionValue;

    public Vector3 sourcePosition
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => sourcePositionValue;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => sourcePositionValue = value;
    }

    public Type eventTypeValue;

    public Type eventType
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => eventTypeValue;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => eventTypeValue = value;
    }

    public float suspicionRateValue;

    public float suspicionRate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => suspicionRateValue;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => suspicionRateValue = value;
    }

    /// <summary>
    /// There is no setter and no cache, so each read passes the current volume to
    /// GetDefaultSoundRadius.
    /// </summary>
    public float defaultRadius
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => GetDefaultSoundRadius(volume);
    }
}
