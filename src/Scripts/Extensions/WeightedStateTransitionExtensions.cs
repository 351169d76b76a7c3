using UnityEngine;

// Kept apart from the other collection helpers: it needs the AI's WeightedStateTransition.
public static class WeightedStateTransitionExtensions
{
    // Picks one transition at random, each with a chance proportional to its weight; null when there is none.
    public static WeightedStateTransition WeightedRandom(this WeightedStateTransition[] transitions)
    {
        if (transitions == null || transitions.Length == 0)
            return null;
        int total = 0;
        foreach (WeightedStateTransition t in transitions)
        {
            if (t != null && t.weight > 0)
                total += t.weight;
        }
        if (total <= 0)
            throw new System.InvalidOperationException("WeightedRandom: no transition has a positive weight.");
        int choice = Random.Range(0, total);
        foreach (WeightedStateTransition t in transitions)
        {
            if (t == null || t.weight <= 0)
                continue;
            if (choice < t.weight)
                return t;
            choice -= t.weight;
        }
        return null;
    }
}
