// Stand-in for LeanTween (global LeanTween, LTDescr): value, scale and delayed-call tweens run each frame on a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal float from, to, time, passed;
    internal GameObject target;
    internal Vector3 fromScale, toScale;
    internal bool isScale, easeOutSine;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setEaseOutSine() { easeOutSine = true; return this; }

    // Advances by dt; true once finished.
    internal bool Step(float dt)
    {
        if (isScale && target == null) return true;
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        float eased = easeOutSine ? Mathf.Sin(ratio * Mathf.PI * 0.5f) : ratio;
        if (isScale) target.transform.localScale = Vector3.LerpUnclamped(fromScale, toScale, eased);
        onUpdate?.Invoke(from + (to - from) * eased);
        if (ratio < 1f) return false;
        onComplete?.Invoke();
        return true;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween s_Runner;
    static readonly List<LTDescr> s_Tweens = new List<LTDescr>();

    static LTDescr Add(LTDescr d)
    {
        if (s_Runner == null)
        {
            var go = new GameObject("~LeanTween") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<LeanTween>();
        }
        s_Tweens.Add(d);
        return d;
    }

    public static LTDescr value(float from, float to, float time) => Add(new LTDescr { from = from, to = to, time = time });

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
        => Add(new LTDescr { target = gameObject, isScale = true, fromScale = gameObject ? gameObject.transform.localScale : Vector3.one, toScale = to, from = 0f, to = 1f, time = time });

    public static LTDescr delayedCall(float delayTime, Action callback) => Add(new LTDescr { time = delayTime, onComplete = callback });

    void Update()
    {
        float dt = Time.deltaTime;
        foreach (var d in s_Tweens.ToArray())
            if (d.Step(dt)) s_Tweens.Remove(d);
    }
}
