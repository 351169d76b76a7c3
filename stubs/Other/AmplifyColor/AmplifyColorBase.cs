// Stand-in for Amplify Color (global AmplifyColorBase): the colour-grading camera effect's blend amount, moved over time; nothing is drawn.
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour
{
    public float BlendAmount;
    [System.NonSerialized] float blendFrom, blendTo, blendTime, blendElapsed = -1f;

    // Blends the amount to `blendAmount` over `blendTimeInSec` seconds (at once when the time is zero).
    public void NormalBlend(float blendAmount, float blendTimeInSec)
    {
        blendFrom = BlendAmount; blendTo = blendAmount; blendTime = blendTimeInSec; blendElapsed = 0f;
        if (blendTimeInSec <= 0f) { BlendAmount = blendAmount; blendElapsed = -1f; }
    }

    void Update()
    {
        if (blendElapsed < 0f) return;
        blendElapsed += Time.deltaTime;
        float t = Mathf.Clamp01(blendElapsed / blendTime);
        BlendAmount = Mathf.Lerp(blendFrom, blendTo, t);
        if (t >= 1f) blendElapsed = -1f;
    }
}
