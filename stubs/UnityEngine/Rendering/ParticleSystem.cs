// Stand-in for the Unity engine (UnityEngine): ParticleSystem (+ modules, MinMaxCurve, MinMaxGradient, Particle), ParticleSystemRenderer and their enums — plain, in-memory simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax, curveMultiplier;
            public AnimationCurve curveMin, curveMax;
            public MinMaxCurve(float constant) : this() { constantMax = constant; curveMultiplier = 1f; }
            public float constant { get => constantMax; set => constantMax = value; }
            public float Evaluate(float time, float lerpFactor) => mode switch
            {
                ParticleSystemCurveMode.TwoConstants => Mathf.Lerp(constantMin, constantMax, lerpFactor),
                ParticleSystemCurveMode.Curve => (curveMax?.Evaluate(time) ?? 0f) * curveMultiplier,
                ParticleSystemCurveMode.TwoCurves => Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier,
                _ => constantMax,
            };
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;
            public Gradient gradientMin, gradientMax;
            public MinMaxGradient(Color color) : this() { colorMax = color; }
            public Color Evaluate(float time, float lerpFactor) => mode switch
            {
                ParticleSystemGradientMode.TwoColors => Color.Lerp(colorMin, colorMax, lerpFactor),
                ParticleSystemGradientMode.Gradient => gradientMax?.Evaluate(time) ?? Color.white,
                ParticleSystemGradientMode.TwoGradients => Color.Lerp(gradientMin?.Evaluate(time) ?? Color.white, gradientMax?.Evaluate(time) ?? Color.white, lerpFactor),
                ParticleSystemGradientMode.RandomColor => gradientMax?.Evaluate(lerpFactor) ?? Color.white,
                _ => colorMax,
            };
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            public Vector3 position, velocity;
            public float startLifetime, remainingLifetime, startSize;
            public Color32 startColor;
            public uint randomSeed;
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem ps) { s = ps; }
            public MinMaxCurve startSpeed { get => s.m_StartSpeed; set => s.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => s.m_StartSize; set => s.m_StartSize = value; }
            public MinMaxGradient startColor { get => s.m_StartColor; set => s.m_StartColor = value; }
            public float simulationSpeed { get => s.m_SimulationSpeed; set => s.m_SimulationSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.m_Space; set => s.m_Space = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem ps) { s = ps; }
            public bool enabled { get => s.m_EmissionEnabled; set => s.m_EmissionEnabled = value; }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem s;
            internal TextureSheetAnimationModule(ParticleSystem ps) { s = ps; }
            public void SetSprite(int index, Sprite sprite) => s.m_Sprites[index] = sprite;
        }

        // Settings (module state).
        float m_Duration = 5f, m_SimulationSpeed = 1f;
        bool m_Loop = true, m_PlayOnAwake = true, m_EmissionEnabled = true;
        MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_Rate = 10f;
        MinMaxGradient m_StartColor = Color.white;
        ParticleSystemSimulationSpace m_Space;
        int m_MaxParticles = 1000;
        ParticleSystemStopAction m_StopAction;
        List<Sprite> m_Sprites = new List<Sprite> { null };
        public uint randomSeed { get; set; }

        // Runtime state.
        List<Particle> m_Particles = new List<Particle>();
        float m_Time, m_EmitDebt;
        bool m_Playing, m_Paused, m_Emitting, m_AwakePending, m_Hooked;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);
        public Color startColor { get => m_StartColor.colorMax; set => m_StartColor = value; }

        public bool isEmitting { get { Wake(); return m_Emitting && !m_Paused; } }
        public int particleCount { get { Wake(); return m_Particles.Count; } }

        // Awake: a fresh (or cloned) system plays once its object is live, if playOnAwake.
        internal override void StandInAttached()
        {
            m_Particles = new List<Particle>();
            m_Time = m_EmitDebt = 0f;
            m_Playing = m_Paused = m_Emitting = m_Hooked = false;
            m_AwakePending = m_PlayOnAwake;
            if (m_AwakePending) Hook();
        }
        internal override void StandInDestroyed() => Unhook();
        void Wake()
        {
            if (m_AwakePending && gameObject != null && gameObject.m_Live) { m_AwakePending = false; Begin(); }
        }
        void Hook() { if (!m_Hooked) { m_Hooked = true; Engine.BeforeUpdate += Tick; } }
        void Unhook() { if (m_Hooked) { m_Hooked = false; Engine.BeforeUpdate -= Tick; } }
        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        void Begin()
        {
            if (m_Paused) m_Paused = false;
            else if (!m_Emitting) { if (!m_Playing) { m_Time = 0f; m_EmitDebt = 0f; } m_Playing = m_Emitting = true; }
            Hook();
        }

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var ps in Family(withChildren)) { ps.m_AwakePending = false; ps.Begin(); } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var ps in Family(withChildren)) { ps.Wake(); if (ps.m_Playing) ps.m_Paused = true; } }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Wake();
                ps.m_Emitting = ps.m_Paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Particles.Clear();
                if (ps.m_Playing && ps.m_Particles.Count == 0) ps.Finished();
            }
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.Wake();
                ps.m_Particles.Clear();
                if (ps.m_Playing && !ps.m_Emitting) ps.Finished();
            }
        }
        public void Emit(int count)
        {
            Wake();
            Spawn(count);
            if (!m_Playing && m_Particles.Count > 0) { m_Playing = true; Hook(); }
        }

        public int GetParticles(Particle[] particles)
        {
            Wake();
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            Wake();
            m_Particles = new List<Particle>(new ArraySegment<Particle>(particles, 0, Math.Min(size, particles.Length)));
            if (!m_Playing && m_Particles.Count > 0) { m_Playing = true; Hook(); }
        }

        void Spawn(int count)
        {
            bool world = m_Space == ParticleSystemSimulationSpace.World;
            float t = m_Duration > 0f ? m_Time / m_Duration : 0f;
            var rnd = new System.Random(unchecked((int)randomSeed) ^ m_Particles.Count ^ (int)(m_Time * 1000f) ^ GetHashCode());
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
            {
                float life = m_StartLifetime.Evaluate(t, (float)rnd.NextDouble());
                // There is no shape module: each particle starts at one point and moves straight
                // along forward, the transform's in World space and +Z otherwise. Unity's default
                // cone shape instead spreads start positions and directions.
                Vector3 dir = world ? transform.forward : Vector3.forward;
                m_Particles.Add(new Particle
                {
                    position = world ? transform.position : Vector3.zero,
                    velocity = dir * m_StartSpeed.Evaluate(t, (float)rnd.NextDouble()),
                    startLifetime = life, remainingLifetime = life,
                    startSize = m_StartSize.Evaluate(t, (float)rnd.NextDouble()),
                    startColor = m_StartColor.Evaluate(t, (float)rnd.NextDouble()),
                    randomSeed = (uint)rnd.Next(),
                });
            }
        }

        void Advance(float dt)
        {
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                var p = m_Particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) { m_Particles.RemoveAt(i); continue; }
                p.position += p.velocity * dt;
                m_Particles[i] = p;
            }
            if (m_Emitting)
            {
                float before = m_Time;
                m_Time += dt;
                if (m_EmissionEnabled)
                {
                    // Only the rate curve and the emitted fraction carried in m_EmitDebt are
                    // applied. Rate 10 with dt 0.25 gives a debt of 2.5, so 2 particles spawn and
                    // 0.5 carries over. Unity's bursts, gravity and over-lifetime modules have no
                    // counterpart here.
                    m_EmitDebt += m_Rate.Evaluate(before / m_Duration, 0.5f) * dt;
                    int n = (int)m_EmitDebt;
                    m_EmitDebt -= n;
                    Spawn(n);
                }
                if (m_Time >= m_Duration)
                {
                    if (m_Loop) m_Time %= m_Duration;
                    else { m_Time = m_Duration; m_Emitting = false; }
                }
            }
            if (!m_Emitting && m_Particles.Count == 0) Finished();
        }

        void Finished()
        {
            m_Playing = m_Paused = false;
            switch (m_StopAction)
            {
                case ParticleSystemStopAction.Disable: gameObject.SetActive(false); break;
                case ParticleSystemStopAction.Destroy: Destroy(gameObject); break;
                case ParticleSystemStopAction.Callback: gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver); break;
            }
        }

        void Tick()
        {
            if (!this) { Unhook(); return; }
            if (!gameObject.m_Live)
            {
                // An inactive object does not simulate; it starts over when activated again.
                if (m_Playing || m_Particles.Count > 0) { m_Particles.Clear(); m_Playing = m_Paused = m_Emitting = false; m_AwakePending = m_PlayOnAwake; }
                if (!m_AwakePending) Unhook();
                return;
            }
            Wake();
            if (m_Playing && !m_Paused) Advance(Time.deltaTime * m_SimulationSpeed);
            if (!m_Playing && !m_AwakePending) Unhook();
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        internal override Bounds? LocalBounds
        {
            get
            {
                var ps = GetComponent<ParticleSystem>();
                if (ps == null) return null;
                var arr = new ParticleSystem.Particle[ps.particleCount];
                int n = ps.GetParticles(arr);
                if (n == 0) return null;
                bool world = ps.main.simulationSpace == ParticleSystemSimulationSpace.World;
                Matrix4x4 toLocal = transform.worldToLocalMatrix;
                // Bounds come from particle positions only, with zero extent per particle; Unity's
                // renderer bounds also take in particle size, so they are larger than these.
                var b = new Bounds(world ? toLocal.MultiplyPoint3x4(arr[0].position) : arr[0].position, Vector3.zero);
                for (int i = 0; i < n; i++) b.Encapsulate(world ? toLocal.MultiplyPoint3x4(arr[i].position) : arr[i].position);
                return b;
            }
        }
    }
}
