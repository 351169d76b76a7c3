/*
 * Two enums: three ways of setting a parameter mode, and three axis-pair planes.
 */
using UnityEngine;

namespace BoingKit
{
    public enum ParameterMode
    {
        Exponential,
        OscillationByHalfLife,
        OscillationByDampingRatio,
    }

    public enum TwoDPlaneEnum
    {
        XY,
        XZ,
        YZ
    }
}
