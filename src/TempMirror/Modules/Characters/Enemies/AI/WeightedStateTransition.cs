/*
 * Holds one weighted candidate for an AIState's next state, with a snapshot of its starting weight
 * and a repetition cooldown that ResetSmartWeight re-arms from the target state's
 * preventRepetitions.
 */
using System;
using UnityEngine;

[Serializable]
public class WeightedStateTransition
{
    public AIState state;
    public int weight;
    public int repetitionCooldown;
    public int originalWeight;
    public bool smartWeightInitialized;
    public bool recentlyRepeated => repetitionCooldown > 0;
    
    public void InitSmartWeight()
    {
        originalWeight = weight;
        smartWeightInitialized = true;
    }
    
    public void ResetSmartWeight()
    {
        weight = originalWeight;
        repetitionCooldown = state.preventRepetitions;
    }
}
