// Stand-in for DOTween (DG.Tweening): shortcut extensions on Material (needs the engine's Material).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsRendering
    {
        public static Tweener DOColor(this Material target, Color endValue, float duration)
            => DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
    }
}
