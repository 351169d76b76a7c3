/*
 * Serializable array of particle systems and an array of default simulation speeds.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public class VFXList
{
    public ParticleSystem[] subParticles;
    public float[] defaultSimulationSpeed;
}
