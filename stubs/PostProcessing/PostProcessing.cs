// Stand-in for Post Processing v2 (UnityEngine.Rendering.PostProcessing): parameters, effect settings, profiles, volumes, and a layer that blends the global volumes each frame — in memory, no rendering.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { BeforeTransparent, BeforeStack, AfterStack }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        public readonly PostProcessEvent eventType;
        public readonly string menuItem;
        public readonly bool allowInSceneView;
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        { this.renderer = renderer; this.eventType = eventType; this.menuItem = menuItem; this.allowInSceneView = allowInSceneView; }
    }

    [Serializable]
    public abstract class ParameterOverride
    {
        public bool overrideState;
        internal abstract void InterpTowards(ParameterOverride to, float t);
        internal abstract void CopyFrom(ParameterOverride other);
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
        public ParameterOverride() : this(default(T), false) { }
        public ParameterOverride(T value, bool overrideState) { this.value = value; this.overrideState = overrideState; }

        public virtual T Interp(T from, T to, float t) => t > 0f ? to : from;
        internal override void InterpTowards(ParameterOverride to, float t) => value = Interp(value, ((ParameterOverride<T>)to).value, t);
        internal override void CopyFrom(ParameterOverride other) { value = ((ParameterOverride<T>)other).value; }
        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { public override float Interp(float from, float to, float t) => from + (to - from) * t; }
    [Serializable] public sealed class IntParameter : ParameterOverride<int> { public override int Interp(int from, int to, float t) => (int)(from + (to - from) * t); }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class ColorParameter : ParameterOverride<Color> { public override Color Interp(Color from, Color to, float t) => from + (to - from) * t; }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { public override Vector2 Interp(Vector2 from, Vector2 to, float t) => from + (to - from) * t; }
    [Serializable] public sealed class Vector3Parameter : ParameterOverride<Vector3> { public override Vector3 Interp(Vector3 from, Vector3 to, float t) => from + (to - from) * t; }
    [Serializable] public sealed class Vector4Parameter : ParameterOverride<Vector4> { public override Vector4 Interp(Vector4 from, Vector4 to, float t) => from + (to - from) * t; }

    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { overrideState = true, value = false };

        // The effect's parameter fields, in declaration order (the same order for two settings of one type).
        public ReadOnlyCollection<ParameterOverride> parameters =>
            GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => typeof(ParameterOverride).IsAssignableFrom(f.FieldType)).OrderBy(f => f.MetadataToken)
                .Select(f => (ParameterOverride)f.GetValue(this)).Where(p => p != null).ToList().AsReadOnly();
    }

    /// <summary>
    /// These three effects have no parameters of their own, unlike the real ones. A volume's blend
    /// and the layer's reset therefore touch only their enabled flag.
    /// </summary>
    [Serializable] public sealed class Bloom : PostProcessEffectSettings { }
    [Serializable] public sealed class AmbientOcclusion : PostProcessEffectSettings { }
    [Serializable] public sealed class DepthOfField : PostProcessEffectSettings { }

    /// <summary>
    /// Only color, center and opacity are defined here. The real Vignette also has mode, intensity,
    /// smoothness, roundness, rounded and mask.
    /// </summary>
    [Serializable]
    public sealed class Vignette : PostProcessEffectSettings
    {
        public ColorParameter color = new ColorParameter { value = new Color(0f, 0f, 0f, 1f) };
        public Vector2Parameter center = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };
        public FloatParameter opacity = new FloatParameter { value = 1f };
    }

    [Serializable]
    public sealed class LensDistortion : PostProcessEffectSettings
    {
        public FloatParameter amount = new FloatParameter { value = 0f };
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            if (HasSettings<T>()) throw new InvalidOperationException($"The profile already has a {typeof(T).Name}.");
            T s = CreateInstance<T>();
            s.name = typeof(T).Name;
            s.enabled.value = true;
            settings.Add(s);
            return s;
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings => settings.Exists(s => s is T);
        public T GetSetting<T>() where T : PostProcessEffectSettings => (T)settings.Find(s => s is T);
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = GetSetting<T>();
            return outSetting != null;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        /// <summary>
        /// Volumes register in this one static list whatever their GameObject's layer. The real
        /// package groups them by layer for each camera layer's volume mask.
        /// </summary>
        internal static readonly List<PostProcessVolume> s_Enabled = new List<PostProcessVolume>();

        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float weight = 1f;
        public float priority;
        private PostProcessProfile m_InternalProfile;

        // An instance of the shared profile, made on first use: changes to it touch only this volume.
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                        foreach (var s in sharedProfile.settings) if (s != null) m_InternalProfile.settings.Add(Instantiate(s));
                }
                return m_InternalProfile;
            }
            set { m_InternalProfile = value; }
        }

        internal PostProcessProfile profileRef => m_InternalProfile != null ? m_InternalProfile : sharedProfile;

        private void OnEnable() { if (!s_Enabled.Contains(this)) s_Enabled.Add(this); }
        private void OnDisable() { s_Enabled.Remove(this); }
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        private List<PostProcessEffectSettings> bundles = new List<PostProcessEffectSettings>();
        private List<PostProcessEffectSettings> defaults = new List<PostProcessEffectSettings>();

        public T GetSettings<T>() where T : PostProcessEffectSettings => (T)Get(typeof(T));

        private PostProcessEffectSettings Get(Type type)
        {
            var s = bundles.Find(b => b != null && b.GetType() == type);
            if (s == null)
            {
                s = (PostProcessEffectSettings)ScriptableObject.CreateInstance(type);
                bundles.Add(s);
                defaults.Add((PostProcessEffectSettings)ScriptableObject.CreateInstance(type));
            }
            return s;
        }

        // Each frame: back to defaults, then the enabled global volumes, lowest priority first, weighted.
        private void LateUpdate()
        {
            // Blending runs here in LateUpdate and only writes values. The real layer updates its
            // settings while its camera renders and then draws the effects.
            for (int i = 0; i < bundles.Count; i++)
            {
                var to = bundles[i].parameters; var from = defaults[i].parameters;
                for (int p = 0; p < to.Count; p++) to[p].CopyFrom(from[p]);
                bundles[i].active = true;
            }
            foreach (var v in PostProcessVolume.s_Enabled.OrderBy(v => v.priority).ToList())
            {
                // Local volumes are skipped outright and no layer mask is checked. The real layer
                // also blends local volumes by their distance to its trigger and keeps only
                // volumes on its volume layers.
                if (v == null || !v.isActiveAndEnabled || !v.isGlobal || v.weight <= 0f) continue;
                var prof = v.profileRef;
                if (prof == null) continue;
                float w = Mathf.Clamp01(v.weight);
                foreach (var s in prof.settings)
                {
                    if (s == null || !s.active) continue;
                    var dst = Get(s.GetType()).parameters; var src = s.parameters;
                    for (int p = 0; p < src.Count && p < dst.Count; p++) if (src[p].overrideState) dst[p].InterpTowards(src[p], w);
                }
            }
        }
    }
}
