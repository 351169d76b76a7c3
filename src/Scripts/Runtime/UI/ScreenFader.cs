/*
 * Drives a full-screen Image's colour and a pip Image's fill through one shared tween. Every fade
 * builds a Tween coroutine and hands it to Run, which stops whatever fade was running, so only the
 * latest one plays. Tween sets the static isFading while it runs and clears it, with the stored
 * coroutine, when it ends; finished and FinishCurrentFadeAndDestroy read that flag. Colour fades
 * are shaped by fadeInCurve, while pip fades are linear.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum SmartFadeType { DEFAULT, IGNORE }

/// <summary>
/// The full-screen fade: tints the screen to a colour and back over time, and sets the screen's artefact (pip) amount.
/// A DEFAULT fade to the colour the screen already has is skipped; IGNORE always fades.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    [System.Serializable]
    public class FAPair
    {
        public float dur;
        public float amount;

        public FAPair(float dur, float amount)
        {
            this.dur = dur;
            this.amount = amount;
        }
    }

    public static ScreenFader instance;
    public static ScreenFader Instance { get { return instance; } }
    public static bool isFading;

    public Image fadeImage;
    public Image pip;
    public Color defaultFromColor = Color.black;
    public Color defaultToColor = Color.black;
    public FAPair durationFovPair = new FAPair(1f, 1f);
    public bool onlyChangeArtefactAmount;
    public AnimationCurve fadeInCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float pipAmount;

    // The cutscene fade: fadeOut fades to mediaColor over tweenTime; finished once the fade is done
    public float tweenTime = 1f;
    public Color mediaColor = Color.black;
    public bool fadeOut { set { if (value) TryFadeToColor(tweenTime, mediaColor, false); } }
    public bool finished { get { return !isFading; } }

    Coroutine fade;

    public void Awake()
    {
        instance = this;
        if (fadeImage == null)
            fadeImage = GetComponent<Image>();
        if (fadeImage == null)
            fadeImage = gameObject.AddComponent<Image>();
        // Starting transparent means a DEFAULT fade to Color.clear is skipped until something
        // tints the screen.
        fadeImage.color = Color.clear;
    }

    public static void ScreenFade(Color color, float duration)
    {
        instance.TryFadeFromColor(duration, color, false);
    }

    public void SetPipAmount(float amount)
    {
        pipAmount = amount;
        if (pip != null)
            pip.fillAmount = amount;
    }

    public bool TryFadeFromColor(float duration, Color from, bool onlyArtefact)
    {
        if (onlyArtefact)
        {
            // Runs the pip fill from 1 down to 0 and leaves the screen colour as it is.
            Run(Tween(duration, false, t => SetPipAmount(1f - t)));
            return true;
        }
        // Fades from the colour at its own alpha to the same RGB fully transparent.
        Color to = from;
        to.a = 0f;
        Run(FadeColor(from, to, duration, false));
        return true;
    }

    public bool TryFadeToColor(float duration, Color to, bool unscaled, SmartFadeType type = SmartFadeType.DEFAULT)
    {
        if (type == SmartFadeType.DEFAULT && fadeImage.color == to)
            return false;
        Run(FadeColor(fadeImage.color, to, duration, unscaled));
        return true;
    }

    public IEnumerator FadeTo(float alpha, float duration)
    {
        // A fully transparent screen takes its RGB from defaultToColor instead, so with the
        // defaults clear becomes black at the given alpha.
        Color to = fadeImage.color.a > 0f ? fadeImage.color : defaultToColor;
        to.a = alpha;
        yield return Run(FadeColor(fadeImage.color, to, duration, true));
    }

    public IEnumerator FadeOut(FAPair pair)
    {
        Color to = fadeImage.color;
        // E.g. alpha 0.8 with amount 1 ends at 0, never below.
        to.a = Mathf.Max(0f, to.a - pair.amount);
        yield return Run(FadeColor(fadeImage.color, to, pair.dur, false));
    }

    // Lets the running fade end, then clears the screen.
    public IEnumerator FinishCurrentFadeAndDestroy()
    {
        while (isFading)
            yield return null;
        fadeImage.color = Color.clear;
    }

    Coroutine Run(IEnumerator routine)
    {
        if (fade != null)
            StopCoroutine(fade);
        return fade = StartCoroutine(routine);
    }

    IEnumerator FadeColor(Color from, Color to, float duration, bool unscaled)
    {
        return Tween(duration, unscaled, t => fadeImage.color = Color.Lerp(from, to, fadeInCurve.Evaluate(t)));
    }

    IEnumerator Tween(float duration, bool unscaled, System.Action<float> apply)
    {
        isFading = true;
        // Unscaled timing keeps the fade moving while the time scale is zero.
        for (float time = 0f; time < duration; time += unscaled ? Time.unscaledDeltaTime : Time.deltaTime)
        {
            apply(time / duration);
            yield return null;
        }
        // Each frame applies time/duration before stepping, so the loop never reaches 1; this
        // lands it exactly, and a zero duration jumps straight to the end. E.g. 1 second at
        // 0.4-second frames applies 0, 0.4, 0.8, then 1.
        apply(1f);
        isFading = false;
        fade = null;
    }
}
