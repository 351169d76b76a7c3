/*
 * Path-ordering helpers: the annealer works on a copy of the input, scoring each candidate order
 * with PathLength.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Vector3Utils
{
    // Orders the points into a short open path (it doesn't return to its start): simulated annealing over reversed stretches
    public static List<Vector3> TSPSimulatedAnnealingAsymmetric(List<Vector3> points, int iterations = 2000, float startTemperature = 10f)
    {
        List<Vector3> path = new List<Vector3>(points);
        // With two points or fewer every order has the same length, so nothing is tried.
        if (path.Count < 3)
            return path;
        float length = PathLength(path);
        for (int k = 0; k < iterations; k++)
        {
            float temperature = startTemperature * (1f - k / (float)iterations);
            // i runs from 0 to Count-2 and j from i+1 to Count-1, so every reversal flips at least
            // two points.
            int i = Random.Range(0, path.Count - 1), j = Random.Range(i + 1, path.Count);
            path.Reverse(i, j - i + 1);
            float next = PathLength(path);
            // Worse orders are still taken with chance exp(-increase/temperature): an increase of
            // 1 at temperature 10 passes about 90% of the time, and temperature falls linearly
            // towards 0.
            if (next <= length || (temperature > 0f && Random.value < Mathf.Exp((length - next) / temperature)))
                length = next;
            else
                path.Reverse(i, j - i + 1);
        }
        return path;
    }

    public static float PathLength(List<Vector3> path)
    {
        float length = 0f;
        for (int i = 1; i < path.Count; i++)
            length += Vector3.Distance(path[i - 1], path[i]);
        return length;
    }
}
