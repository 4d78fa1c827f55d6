// Stand-in for UnityEngine.ParticleSystem with its MainModule, EmissionModule, ColorOverLifetimeModule, MinMaxCurve and MinMaxGradient: settings held, play state and a particle count, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;
            [SerializeField] private float m_CurveMultiplier;
            [SerializeField] private AnimationCurve m_CurveMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
                m_CurveMultiplier = 0f;
                m_CurveMax = null;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
                m_CurveMultiplier = 0f;
                m_CurveMax = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                m_Mode = ParticleSystemCurveMode.Curve;
                m_ConstantMin = 0f;
                m_ConstantMax = 0f;
                m_CurveMultiplier = multiplier;
                m_CurveMax = curve;
            }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }

            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }

            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

            public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }

            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }

            // The largest value it gives: the stand-in's measure of lifetimes and rates.
            internal float Max
            {
                get
                {
                    switch (m_Mode)
                    {
                        case ParticleSystemCurveMode.TwoConstants: return Mathf.Max(m_ConstantMin, m_ConstantMax);
                        case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                        default: return m_CurveMultiplier;
                    }
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Gradient m_GradientMin;
            [SerializeField] private Gradient m_GradientMax;
            [SerializeField] private Color m_ColorMin;
            [SerializeField] private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_GradientMin = null;
                m_GradientMax = null;
                m_ColorMin = Color.black;
                m_ColorMax = color;
            }

            public MinMaxGradient(Gradient gradient)
            {
                m_Mode = ParticleSystemGradientMode.Gradient;
                m_GradientMin = null;
                m_GradientMax = gradient;
                m_ColorMin = Color.black;
                m_ColorMax = Color.black;
            }

            public MinMaxGradient(Color min, Color max)
            {
                m_Mode = ParticleSystemGradientMode.TwoColors;
                m_GradientMin = null;
                m_GradientMax = null;
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public MinMaxGradient(Gradient min, Gradient max)
            {
                m_Mode = ParticleSystemGradientMode.TwoGradients;
                m_GradientMin = min;
                m_GradientMax = max;
                m_ColorMin = Color.black;
                m_ColorMax = Color.black;
            }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }

            public Gradient gradientMax { get { return m_GradientMax; } set { m_GradientMax = value; } }

            public Gradient gradientMin { get { return m_GradientMin; } set { m_GradientMin = value; } }

            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }

            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }

            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }

            public Gradient gradient { get { return m_GradientMax; } set { m_GradientMax = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }

            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        // The modules are views on their system: setting a property of a copy sets it on the system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public float duration { get { return m_ParticleSystem.m_Duration; } set { m_ParticleSystem.m_Duration = value; } }

            public bool loop { get { return m_ParticleSystem.m_Loop; } set { m_ParticleSystem.m_Loop = value; } }

            public bool playOnAwake { get { return m_ParticleSystem.m_PlayOnAwake; } set { m_ParticleSystem.m_PlayOnAwake = value; } }

            public MinMaxCurve startLifetime { get { return m_ParticleSystem.m_StartLifetime; } set { m_ParticleSystem.m_StartLifetime = value; } }

            public MinMaxCurve startSpeed { get { return m_ParticleSystem.m_StartSpeed; } set { m_ParticleSystem.m_StartSpeed = value; } }

            public MinMaxCurve startSize { get { return m_ParticleSystem.m_StartSize; } set { m_ParticleSystem.m_StartSize = value; } }

            public MinMaxGradient startColor { get { return m_ParticleSystem.m_StartColor; } set { m_ParticleSystem.m_StartColor = value; } }

            public float simulationSpeed { get { return m_ParticleSystem.m_SimulationSpeed; } set { m_ParticleSystem.m_SimulationSpeed = value; } }

            public int maxParticles { get { return m_ParticleSystem.m_MaxParticles; } set { m_ParticleSystem.m_MaxParticles = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public bool enabled { get { return m_ParticleSystem.m_EmissionEnabled; } set { m_ParticleSystem.m_EmissionEnabled = value; } }

            public MinMaxCurve rateOverTime { get { return m_ParticleSystem.m_RateOverTime; } set { m_ParticleSystem.m_RateOverTime = value; } }

            public float rateOverTimeMultiplier
            {
                get { return m_ParticleSystem.m_RateOverTime.constant; }
                set
                {
                    MinMaxCurve c = m_ParticleSystem.m_RateOverTime;
                    c.constant = value;
                    m_ParticleSystem.m_RateOverTime = c;
                }
            }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal ColorOverLifetimeModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public bool enabled { get { return m_ParticleSystem.m_ColorOverLifetimeEnabled; } set { m_ParticleSystem.m_ColorOverLifetimeEnabled = value; } }

            public MinMaxGradient color { get { return m_ParticleSystem.m_ColorOverLifetime; } set { m_ParticleSystem.m_ColorOverLifetime = value; } }
        }

        // Unity's defaults for a new system.
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
        [SerializeField] private bool m_ColorOverLifetimeEnabled;
        [SerializeField] private MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(Color.white);

        // Play state on scaled time: playing since playStart; bursts from Emit with their times.
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float playStart;
        [NonSerialized] private float pausedAt;
        [NonSerialized] private List<KeyValuePair<float, int>> emitted;

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        private List<KeyValuePair<float, int>> Emitted
        {
            get
            {
                if (emitted == null) emitted = new List<KeyValuePair<float, int>>();
                return emitted;
            }
        }

        private float Now { get { return paused ? pausedAt : Time.time; } }

        private float Speed { get { return m_SimulationSpeed > 0f ? m_SimulationSpeed : 0.0001f; } }

        // Simulated seconds since Play.
        private float Elapsed { get { return (Now - playStart) * Speed; } }

        // Plays on awake as Unity's systems do by default (the stand-in wakes it once, when the object first wakes).
        private void Awake()
        {
            if (m_PlayOnAwake) Play(false);
        }

        // A looping system plays until stopped; another until its duration and its last particles' lifetime are over.
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (m_Loop) return true;
                return Elapsed < m_Duration + m_StartLifetime.Max;
            }
        }

        public bool isPaused { get { return paused; } }

        public bool isEmitting { get { return playing && !paused && (m_Loop || Elapsed < m_Duration); } }

        // Particles alive: those from Emit within their lifetime, and those the rate has made while emitting.
        public int particleCount
        {
            get
            {
                float life = m_StartLifetime.Max;
                int n = 0;
                foreach (var e in Emitted)
                    if ((Time.time - e.Key) * Speed < life) n += e.Value;
                if (playing && m_EmissionEnabled)
                {
                    float emittingFor = Mathf.Min(Elapsed, life);
                    if (!m_Loop) emittingFor = Mathf.Min(emittingFor, Mathf.Max(0f, m_Duration + life - Elapsed));
                    n += Mathf.FloorToInt(m_RateOverTime.Max * Mathf.Max(0f, emittingFor));
                }
                return Mathf.Min(n, m_MaxParticles);
            }
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.PlayOne();
        }

        private void PlayOne()
        {
            if (paused)
            {
                playStart += Time.time - pausedAt;
                paused = false;
                return;
            }
            if (isPlaying) return;
            playing = true;
            playStart = Time.time;
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.playing = false;
                ps.paused = false;
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.playing || ps.paused) continue;
                ps.pausedAt = Time.time;
                ps.paused = true;
            }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Emitted.Clear();
                if (ps.playing) ps.playStart = ps.Now;
            }
        }

        public void Emit(int count)
        {
            if (count > 0) Emitted.Add(new KeyValuePair<float, int>(Time.time, count));
        }
    }
}
