// Stand-in for the Unity engine (UnityEngine): Animator, AnimatorStateInfo, AnimatorTransitionInfo, StateMachineBehaviour,
// RuntimeAnimatorController, AnimatorOverrideController, AnimationClip and the animator enums — plain, in-memory
// (parameters kept, states and cross-fades timed on Time.deltaTime, no poses).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Path, m_Tag;
        internal float m_Time, m_Length;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Path || h == m_Name; }
        /// <summary>
        /// Tags are never set on states in this stub, while Unity compares against the tag given to
        /// the state in the controller.
        /// </summary>
        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;
        public int fullPathHash => m_Path;
        public int shortNameHash => m_Name;
        public float normalizedTime => m_Time;
        public float length => m_Length;
    }

    public struct AnimatorTransitionInfo
    {
        internal int m_Name;
        internal float m_Time;
        public int nameHash => m_Name;
        public float normalizedTime => m_Time;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AnimationClip : Object
    {
        // Unity derives the length from the curves; the stand-in has no curves, so the length is stored (default 1 s).
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] m_Clips = new AnimationClip[0];
        // Get-only in Unity (the clips come from the controller asset); settable here so a controller can be described.
        public AnimationClip[] animationClips { get => GetClips(); set => SetClips(value ?? new AnimationClip[0]); }
        internal virtual AnimationClip[] GetClips() => (AnimationClip[])m_Clips.Clone();
        internal virtual void SetClips(AnimationClip[] clips) => m_Clips = (AnimationClip[])clips.Clone();
        internal virtual AnimationClip FindClip(string name)
        {
            foreach (var c in animationClips) if (c != null && c.name == name) return c;
            return null;
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        RuntimeAnimatorController m_Controller;
        List<AnimationClip> m_Originals = new List<AnimationClip>(), m_Overrides = new List<AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; m_Originals.Clear(); m_Overrides.Clear(); }
        }

        internal override AnimationClip[] GetClips()
        {
            var clips = m_Controller == null ? new AnimationClip[0] : m_Controller.animationClips;
            for (int i = 0; i < clips.Length; i++) clips[i] = this[clips[i]];
            return clips;
        }
        // Setting the clips of an override controller overrides the original clips in order.
        internal override void SetClips(AnimationClip[] clips)
        {
            var originals = m_Controller == null ? new AnimationClip[0] : m_Controller.animationClips;
            for (int i = 0; i < originals.Length && i < clips.Length; i++) this[originals[i]] = clips[i];
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { int i = m_Originals.IndexOf(clip); return i >= 0 && m_Overrides[i] != null ? m_Overrides[i] : clip; }
            set
            {
                if (clip == null) return;
                int i = m_Originals.IndexOf(clip);
                if (i >= 0) m_Overrides[i] = value; else { m_Originals.Add(clip); m_Overrides.Add(value); }
            }
        }
        internal override AnimationClip FindClip(string name) { var c = m_Controller?.FindClip(name); return c != null ? this[c] : null; }
        public AnimationClip this[string name]
        {
            get => FindClip(name);
            set { var c = m_Controller?.FindClip(name); if (c != null) this[c] = value; }
        }
    }

    public class Animator : Behaviour
    {
        sealed class State
        {
            public string name = "";
            public int shortHash, fullHash;
            public float time, length = 1f;
        }
        sealed class Layer
        {
            public string name;
            public float weight;
            public State current = new State(), next;
            public float fadeDuration, fadeTime;
            public bool fixedFade;
        }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool layersAffectMassCenter { get; set; }

        [NonSerialized] List<Layer> m_Layers;
        [NonSerialized] Dictionary<int, float> m_Floats;
        [NonSerialized] Dictionary<int, float> m_FloatVelocity;
        [NonSerialized] Dictionary<int, int> m_Ints;
        [NonSerialized] Dictionary<int, bool> m_Bools;
        [NonSerialized] Vector3 m_LookAtPosition;
        [NonSerialized] float m_LookAtWeight;

        List<Layer> Layers => m_Layers ??= new List<Layer> { new Layer { name = "Base Layer", weight = 1f } };
        Dictionary<int, float> Floats => m_Floats ??= new Dictionary<int, float>();
        Dictionary<int, int> Ints => m_Ints ??= new Dictionary<int, int>();
        Dictionary<int, bool> Bools => m_Bools ??= new Dictionary<int, bool>();

        // back to the default pose: every layer restarts and the parameters return to their defaults
        public void Rebind() { m_Layers = null; m_Floats = null; m_FloatVelocity = null; m_Ints = null; m_Bools = null; }

        Layer GetLayer(int index)
        {
            // A negative index, as Play's default -1, picks layer 0 here, whereas Unity plays the
            // first state of that name found in any layer.
            if (index < 0) index = 0;
            while (Layers.Count <= index) Layers.Add(new Layer { name = "Layer " + Layers.Count });
            return Layers[index];
        }

        // ---- hashing: CRC32 of the UTF-8 name, as Unity's Animator.StringToHash ----
        static uint[] s_Crc;
        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // ---- parameters ----
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Floats[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime);
        // Damped: the parameter springs towards the value and gets there in about dampTime.
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            if (deltaTime <= 0f)
            {
                return;
            }
            if (dampTime <= 0f)
            {
                Floats[id] = value;
                return;
            }
            m_FloatVelocity ??= new Dictionary<int, float>();
            m_FloatVelocity.TryGetValue(id, out float velocity);
            Floats[id] = value + Mathf.Spring(GetFloat(id) - value, ref velocity, dampTime, deltaTime);
            m_FloatVelocity[id] = velocity;
        }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => Ints[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Bools.TryGetValue(id, out var v) && v;
        // Triggers are bools that stay set until reset (the stand-in has no transitions to consume them).
        public void SetTrigger(string name) => SetBool(name, true);
        public void SetTrigger(int id) => SetBool(id, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public void ResetTrigger(int id) => SetBool(id, false);

        // ---- layers ----
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex >= 0) GetLayer(layerIndex).weight = weight; }
        public int GetLayerIndex(string layerName) => Layers.FindIndex(l => l.name == layerName);

        // ---- states ----
        State MakeState(Layer layer, string stateName, int hash)
        {
            var s = new State();
            if (stateName != null)
            {
                int dot = stateName.LastIndexOf('.');
                s.name = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
                s.shortHash = StringToHash(s.name);
                s.fullHash = StringToHash(dot >= 0 ? stateName : layer.name + "." + stateName);
                var clip = runtimeAnimatorController?.FindClip(s.name);
                if (clip != null && clip.length > 0f) s.length = clip.length;
            }
            else { s.shortHash = hash; s.fullHash = hash; }
            return s;
        }
        static bool Same(State s, string stateName, int hash) =>
            stateName != null ? s.name == stateName || s.fullHash == StringToHash(stateName) : s.shortHash == hash || s.fullHash == hash;

        void Start(string stateName, int hash, int layerIndex, float normalizedTime, float fade, bool fixedTime)
        {
            var layer = GetLayer(layerIndex);
            var target = layer.next ?? layer.current;
            State s;
            if (float.IsNegativeInfinity(normalizedTime) && fade <= 0f && Same(target, stateName, hash)) s = target;
            else
            {
                s = MakeState(layer, stateName, hash);
                s.time = float.IsNegativeInfinity(normalizedTime) ? 0f : fixedTime ? normalizedTime / s.length : normalizedTime;
            }
            if (fade <= 0f) { layer.current = s; layer.next = null; }
            else { layer.next = s; layer.fadeDuration = fade; layer.fadeTime = 0f; layer.fixedFade = fixedTime; }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Start(stateName, 0, layer, normalizedTime, 0f, false);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Start(null, stateNameHash, layer, normalizedTime, 0f, false);
        /// <summary>
        /// normalizedTransitionTime is ignored in this stub; Unity uses it to start the transition
        /// partway through.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
            => Start(stateName, 0, layer, normalizedTimeOffset, normalizedTransitionDuration, false);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
            => Start(stateName, 0, layer, fixedTimeOffset, fixedTransitionDuration, true);

        AnimatorStateInfo Info(State s) => new AnimatorStateInfo
        {
            m_Name = s.shortHash, m_Path = s.fullHash, m_Time = s.time, m_Length = s.length,
        };
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => layerIndex < 0 ? default : Info(GetLayer(layerIndex).current);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0) return default;
            var l = GetLayer(layerIndex);
            return l.next == null ? default : Info(l.next);
        }
        public bool IsInTransition(int layerIndex) => layerIndex >= 0 && GetLayer(layerIndex).next != null;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            if (!IsInTransition(layerIndex)) return default;
            var l = GetLayer(layerIndex);
            float dur = l.fixedFade ? l.fadeDuration : l.fadeDuration * l.current.length;
            return new AnimatorTransitionInfo
            {
                m_Name = StringToHash(l.name + "." + l.current.name + " -> " + l.name + "." + l.next.name),
                m_Time = dur > 0f ? Math.Min(1f, l.fadeTime / dur) : 1f,
            };
        }

        // ---- IK look-at (stored; there is no skeleton to pose) ----
        public void SetLookAtPosition(Vector3 lookAtPosition) => m_LookAtPosition = lookAtPosition;
        public void SetLookAtWeight(float weight) => m_LookAtWeight = Math.Clamp(weight, 0f, 1f);

        // ---- time ----
        public void Update(float deltaTime)
        {
            float dt = deltaTime * speed;
            foreach (var l in Layers)
            {
                l.current.time += dt / l.current.length;
                if (l.next == null) continue;
                l.next.time += dt / l.next.length;
                l.fadeTime += dt;
                float dur = l.fixedFade ? l.fadeDuration : l.fadeDuration * l.current.length;
                if (l.fadeTime >= dur) { l.current = l.next; l.next = null; }
            }
        }

        static readonly List<Animator> s_All = new List<Animator>();
        static bool s_Hooked;
        internal override void StandInAttached()
        {
            if (!s_All.Contains(this)) s_All.Add(this);
            if (!s_Hooked) { s_Hooked = true; Engine.BeforeUpdate += Tick; }
        }
        internal override void StandInDestroyed() => s_All.Remove(this);
        static void Tick()
        {
            foreach (var a in s_All.ToArray())
            {
                if (a == null) { s_All.Remove(a); continue; }
                if (a.isActiveAndEnabled && a.gameObject.activeInHierarchy)
                    a.Update(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }
}
