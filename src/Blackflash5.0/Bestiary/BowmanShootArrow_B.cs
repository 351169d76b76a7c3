using UnityEngine;

// The bleached bowman's aimed shot: a ranged attack whose nocked prediction arrow follows the target (aimCorrection 1: exact)
public class BowmanShootArrow_B : RangedAttackState
{
    public PredictionArrow predictionArrow;
    [Range(0, 1)] public float aimCorrection = 1f;
}
