// Stand-in for the Unity engine (UnityEngine: AudioSource, AudioClip, AudioListener; UnityEngine.Audio: AudioMixerGroup) — plain, in-memory: no sound is output, playback time runs on Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        /// <summary>
        /// samples is never set in this stub, so every clip's length is 0 and a played clip ends on
        /// its first tick, whereas Unity gives the clip's real duration.
        /// </summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioListener : AudioBehaviour
    {
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : AudioBehaviour
    {
        float m_Volume = 1f, m_Pitch = 1f, m_SpatialBlend, m_Time;
        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }

        [NonSerialized] bool m_Playing, m_Paused, m_WasLive;
        [NonSerialized] float m_Delay;
        [NonSerialized] List<float> m_OneShots;

        public bool isPlaying => !m_Paused && (m_Playing || m_OneShots != null && m_OneShots.Count > 0);

        public void Play() { if (clip == null) return; m_Time = 0f; m_Delay = 0f; Start(); }
        public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; m_OneShots?.Clear(); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var src = go.AddComponent<AudioSource>();
            src.clip = clip; src.spatialBlend = 1f; src.volume = volume;
            src.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        void Start() { m_Playing = true; m_Paused = false; Hook(); }

        void Advance(float dt)
        {
            if (m_Paused || AudioListener.pause && !ignoreListenerPause) return;
            float step = dt * Math.Abs(m_Pitch);
            if (m_OneShots != null)
                for (int i = m_OneShots.Count - 1; i >= 0; i--)
                    if ((m_OneShots[i] -= step) <= 0f) m_OneShots.RemoveAt(i);
            if (!m_Playing) return;
            if (m_Delay > 0f) { m_Delay -= dt; return; }
            float len = clip != null ? clip.length : 0f;
            m_Time += step;
            if (m_Time < len) return;
            if (loop && len > 0f) m_Time %= len;
            else { m_Playing = false; m_Time = 0f; }
        }

        static readonly List<AudioSource> s_All = new List<AudioSource>();
        static bool s_Hooked;
        void Hook()
        {
            if (!s_All.Contains(this)) s_All.Add(this);
            if (!s_Hooked) { s_Hooked = true; Engine.BeforeUpdate += Tick; }
        }
        internal override void StandInAttached()
        {
            Hook();
            m_WasLive = isActiveAndEnabled && gameObject.activeInHierarchy;
            if (m_WasLive && playOnAwake && clip != null) Play();
        }
        internal override void StandInDestroyed() => s_All.Remove(this);

        // playOnAwake: a source that becomes active and enabled plays its clip; one that goes inactive stops.
        static void Tick()
        {
            foreach (var s in s_All.ToArray())
            {
                if (s == null) { s_All.Remove(s); continue; }
                bool live = s.isActiveAndEnabled && s.gameObject.activeInHierarchy;
                if (live && !s.m_WasLive && s.playOnAwake && s.clip != null && !s.m_Playing) s.Play();
                else if (!live && s.m_WasLive) s.Stop();
                s.m_WasLive = live;
                if (live) s.Advance(Time.deltaTime);
            }
        }
    }
}
