/*
 * Scales the start size of child particle systems by the object's X world scale, starting from the
 * size each had when first seen. CONSTANT mode repeats this whenever the scale changes.
 */
using System.Collections.Generic;
using UnityEngine;

//Sizes the particles under it by the object's scale
public class ParticleScaler : MonoBehaviour
{
    public enum UpdateCondition { ONREFRESH, CONSTANT }

    public UpdateCondition updateCondition;
    public Dictionary<ParticleSystem, float> baseSizes = new Dictionary<ParticleSystem, float>();
    public float lastScale;

    public void RefreshScale()
    {
        lastScale = transform.lossyScale.x;
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            var main = system.main;
            if (!baseSizes.TryGetValue(system, out float baseSize))
                baseSizes[system] = baseSize = main.startSize.constant;
            main.startSize = baseSize * lastScale;
        }
    }

    public void AutoRefresh()
    {
        updateCondition = UpdateCondition.CONSTANT;
        RefreshScale();
    }

    public void Update()
    {
        if (updateCondition == UpdateCondition.CONSTANT && transform.lossyScale.x != lastScale)
            RefreshScale();
    }
}
