/*
 * Serializable pair of a terrain pixel error value and a material.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainProfile
{
    public float pixelError;
    public Material material;
}
