// Stand-in for the Unity engine (UnityEngine.Playables): PlayableDirector, PlayableAsset, PlayableBinding, PlayableGraph,
// PlayState, DirectorWrapMode — plain, in-memory: the director's time runs on Time.deltaTime, bindings are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public struct PlayableBinding
    {
        public static readonly PlayableBinding[] None = new PlayableBinding[0];
        public static readonly double DefaultDuration = double.PositiveInfinity;
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
    }

    public struct PlayableGraph
    {
        internal bool m_Valid;
        public bool IsValid() => m_Valid;
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => PlayableBinding.DefaultDuration;
        public virtual IEnumerable<PlayableBinding> outputs => PlayableBinding.None;
    }

    public class PlayableDirector : Behaviour
    {
        PlayableAsset m_Asset;
        List<Object> m_BindingKeys = new List<Object>(), m_BindingValues = new List<Object>();
        [NonSerialized] bool m_Graph;
        [NonSerialized] PlayState m_State;

        public event Action<PlayableDirector> played, paused, stopped;

        public PlayableAsset playableAsset
        {
            get => m_Asset;
            set { if (m_Asset == value) return; if (m_Graph) Stop(); m_Asset = value; }
        }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration => m_Asset != null ? m_Asset.duration : 0d;
        public PlayState state => m_State;
        public PlayableGraph playableGraph => new PlayableGraph { m_Valid = m_Graph };

        public void Play()
        {
            if (m_Asset == null) return;
            if (!m_Graph) { m_Graph = true; time = initialTime; }
            m_State = PlayState.Playing;
            played?.Invoke(this);
            Hook();
        }
        public void Pause()
        {
            if (!m_Graph) return;
            m_State = PlayState.Paused;
            paused?.Invoke(this);
        }
        public void Resume() { if (m_Graph && m_State != PlayState.Playing) { m_State = PlayState.Playing; Hook(); } }
        public void Stop()
        {
            bool had = m_Graph;
            m_Graph = false;
            m_State = PlayState.Paused;
            time = initialTime;
            if (had) stopped?.Invoke(this);
        }
        /// <summary>
        /// Only marks the graph as built; unlike Unity, nothing is sampled at the current time.
        /// </summary>
        public void Evaluate() { if (m_Asset != null) m_Graph = true; }

        public void SetGenericBinding(Object key, Object value)
        {
            int i = m_BindingKeys.IndexOf(key);
            if (i >= 0) m_BindingValues[i] = value;
            else { m_BindingKeys.Add(key); m_BindingValues.Add(value); }
        }
        public Object GetGenericBinding(Object key)
        {
            int i = m_BindingKeys.IndexOf(key);
            return i >= 0 ? m_BindingValues[i] : null;
        }

        void Advance(double dt)
        {
            time += dt;
            double d = duration;
            if (time < d) return;
            switch (extrapolationMode)
            {
                case DirectorWrapMode.Loop: time = d > 0d ? time % d : 0d; break;
                case DirectorWrapMode.Hold: time = d; break;
                default: Stop(); break;
            }
        }

        static readonly List<PlayableDirector> s_Playing = new List<PlayableDirector>();
        static bool s_Hooked;
        void Hook()
        {
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
            if (!s_Hooked) { s_Hooked = true; Engine.BeforeUpdate += Tick; }
        }
        internal override void StandInDestroyed() => s_Playing.Remove(this);
        static void Tick()
        {
            foreach (var d in s_Playing.ToArray())
            {
                if (d == null || d.m_State != PlayState.Playing) { s_Playing.Remove(d); continue; }
                if (d.isActiveAndEnabled && d.gameObject.activeInHierarchy) d.Advance(Time.deltaTime);
            }
        }
    }
}
