/*
 * Overrides the main camera's cull distance for one layer and records layer 0's distance in a
 * static field. This runs on Awake, again on Start when playOnAwake is set, and from an inspector
 * button.
 */
using NaughtyAttributes;
using UnityEngine;

public class LayerCullDistanceManager : MonoBehaviour
{
    public static float defaultCullDist;

    public float farCullingCullDist;
    public int farCullingLayer; //the layer the hero shells are on
    public const float cullDistanceScalar = 1f;

    public bool playOnAwake;

    public void Awake()
    {
        UpdateCullDistances();
        // Read after the override, so this holds the overridden value when farCullingLayer is 0.
        defaultCullDist = Camera.main.layerCullDistances[0];
    }

    public void Start()
    {
        if (playOnAwake)
        {
            UpdateCullDistances();
        }
    }

    [Button]
    public void UpdateCullDistances()
    {
        // layerCullDistances returns a copy, so the edited array has to be assigned back.
        float[] distances = Camera.main.layerCullDistances;
        distances[farCullingLayer] = farCullingCullDist * cullDistanceScalar;
        Camera.main.layerCullDistances = distances;
    }
}
