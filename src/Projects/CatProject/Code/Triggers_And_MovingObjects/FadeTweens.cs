using System.Collections;
using UnityEngine;

public static class FadeTweens {
    // Fades a canvas group from shown to hidden (or the reverse) over time seconds of real time.
    public static IEnumerator FromTo(CanvasGroup group, bool fromVisible, float time) {
        float from = fromVisible ? 1 : 0, to = 1 - from;
        for (float t = 0; t < time; t += Time.unscaledDeltaTime) {
            group.alpha = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        group.alpha = to;
    }
}
