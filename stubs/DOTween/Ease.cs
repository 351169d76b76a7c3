// Stand-in for DOTween (DG.Tweening): the Ease enum and the easing maths (EaseManager).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's Ease, this enum has no Flash eases and no internal or custom members.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        private const float Pi = (float)Math.PI;

        // Eased 0..1 progress for a time within a duration (overshoot: Back overshoot or Elastic amplitude; period: Elastic period).
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude = 1.70158f, float period = 0f)
        {
            if (duration <= 0f) return 1f;
            float t = Math.Min(Math.Max(time / duration, 0f), 1f), s = overshootOrAmplitude;
            switch (easeType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * Pi / 2f);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Pi * t) - 1f);
                case Ease.InQuad: return In(t, 2);
                // Unset eases as OutQuad here, while DOTween resolves Unset through
                // DOTween.defaultEaseType, which is OutQuad only until a project changes it.
                case Ease.Unset:
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f) return t;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                    {
                        float s2 = s * 1.525f, u = 2f * t;
                        if (u < 1f) return 0.5f * (u * u * ((s2 + 1f) * u - s2));
                        u -= 2f; return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                    }
                case Ease.InElastic: return t == 0f || t == 1f ? t : -Elastic(t - 1f, s, period == 0f ? 0.3f : period / duration, -1);
                case Ease.OutElastic: return t == 0f || t == 1f ? t : Elastic(t, s, period == 0f ? 0.3f : period / duration, 1) + 1f;
                case Ease.InOutElastic:
                    {
                        if (t == 0f || t == 1f) return t;
                        float p = period == 0f ? 0.45f : period / duration, u = 2f * t - 1f;
                        return u < 0f ? -0.5f * Elastic(u, s, p, -1) : 0.5f * Elastic(u, s, p, 1) + 1f;
                    }
                case Ease.InBounce: return 1f - BounceOut(1f - t);
                case Ease.OutBounce: return BounceOut(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        private static float In(float t, int n) => (float)Math.Pow(t, n);
        private static float Out(float t, int n) => 1f - (float)Math.Pow(1f - t, n);
        private static float InOut(float t, int n) => t < 0.5f ? (float)Math.Pow(2, n - 1) * (float)Math.Pow(t, n) : 1f - (float)Math.Pow(-2f * t + 2f, n) / 2f;

        // a * 2^(sign*10*u) * sin((u - shift) * 2pi / p): the decaying (or growing) oscillation of the elastic eases.
        private static float Elastic(float u, float amplitude, float p, int sign)
        {
            float shift;
            if (amplitude < 1f) { amplitude = 1f; shift = p / 4f; }
            else shift = p / (2f * Pi) * (float)Math.Asin(1f / amplitude);
            return amplitude * (float)Math.Pow(2, -sign * 10 * u) * (float)Math.Sin((u - shift) * 2f * Pi / p);
        }

        private static float BounceOut(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }
}
