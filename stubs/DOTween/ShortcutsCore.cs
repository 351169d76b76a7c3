// Stand-in for DOTween (DG.Tweening): shortcut extensions on Transform, RectTransform and Component (target = the component).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        private static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.position, x => target.position = Snap(x, snapping), endValue, duration).SetTarget(target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration).SetTarget(target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => DOTween.To(() => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration).SetTarget(target);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => DOTween.To(() => target.rotation, x => target.rotation = x, endValue, duration).SetTarget(target);

        // Turns towards a world point (fixed when the tween starts); a constraint keeps only the rotation around that axis.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Quaternion from = target.rotation, to = from;
            Tweener t = DOTween.To(() => 0f, k => target.rotation = Quaternion.SlerpUnclamped(from, to, k), 1f, duration).SetTarget(target);
            t.onStartup = () =>
            {
                from = target.rotation;
                Vector3 dir = towards - target.position;
                if (dir == Vector3.zero) { to = from; return; }
                Vector3 e = Quaternion.LookRotation(dir, up ?? Vector3.up).eulerAngles, s = from.eulerAngles;
                if (axisConstraint == AxisConstraint.X) e = new Vector3(e.x, s.y, s.z);
                else if (axisConstraint == AxisConstraint.Y) e = new Vector3(s.x, e.y, s.z);
                else if (axisConstraint == AxisConstraint.Z) e = new Vector3(s.x, s.y, e.z);
                to = Quaternion.Euler(e);
            };
            return t;
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
            => DOTween.Register(new ShakeTweener(() => target.localPosition, x => target.localPosition = x, duration, Vector3.one * strength,
                vibrato, randomness, snapping, fadeOut, randomnessMode)).SetTarget(target);

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f,
            bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
            => DOTween.Register(new ShakeTweener(() => target.localEulerAngles, x => target.localEulerAngles = x, duration, strength,
                vibrato, randomness, false, fadeOut, randomnessMode)).SetTarget(target);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = Snap(x, snapping), endValue, duration).SetTarget(target);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.sizeDelta, x => target.sizeDelta = Snap(x, snapping), endValue, duration).SetTarget(target);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
    }
}
