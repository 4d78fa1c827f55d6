// Stand-in for UnityEngine.ParticleSystem with its MainModule, EmissionModule, ColorOverLifetimeModule, MinMaxCurve and MinMaxGradient: settings held and a play state, nothing drawn.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(); }
        }

        public struct MinMaxGradient
        {
            public Gradient gradient { get; set; }

            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient { gradient = gradient }; }
        }

        // The modules are views on their system: setting a property of a copy sets it on the system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public bool playOnAwake { get { return system.m_PlayOnAwake; } set { system.m_PlayOnAwake = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.m_EmissionEnabled; } set { system.m_EmissionEnabled = value; } }

            public MinMaxCurve rateOverTime { get { return system.m_RateOverTime; } set { system.m_RateOverTime = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient color { get { return system.m_ColorOverLifetime; } set { system.m_ColorOverLifetime = value; } }
        }

        // Unity's defaults for a new system.
        private bool m_PlayOnAwake = true;
        private bool m_EmissionEnabled = true;
        private MinMaxCurve m_RateOverTime = 10f;
        private MinMaxGradient m_ColorOverLifetime;
        [NonSerialized] private bool playing;

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        // Plays on awake as Unity's systems do by default (the stand-in wakes it once, when the object first wakes).
        private void Awake()
        {
            if (m_PlayOnAwake) playing = true;
        }

        // A looping system (every one here) plays until stopped.
        public bool isPlaying { get { return playing; } }

        // Play and Stop take the child systems along, as in Unity.
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = false;
        }
    }
}
