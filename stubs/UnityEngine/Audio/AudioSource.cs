// Stand-in for UnityEngine.AudioSource: what it plays and how, with a play position that runs in real time (a non-looping clip ends after its length).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;

        // Playback: started (a delayed start counts as playing), paused, and the position basePos at real time baseTime.
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float basePos;
        [NonSerialized] private float baseTime;
        [NonSerialized] private float oneShotUntil = float.NegativeInfinity;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Rebase();
                m_Pitch = Mathf.Clamp(value, -3f, 3f);
            }
        }

        public bool loop
        {
            get { return m_Loop; }
            set
            {
                Rebase();
                m_Loop = value;
            }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        // As in Unity it defaults to true: the source plays its clip each time it is enabled.
        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        private static float Now { get { return Time.realtimeSinceStartup; } }

        private float Length { get { return m_Clip != null ? m_Clip.length : 0f; } }

        // Position along the clip, unbounded: past the length for a clip that has ended.
        private float RawPosition()
        {
            if (!playing) return basePos;
            if (paused || Now < baseTime) return basePos;
            return basePos + (Now - baseTime) * Mathf.Abs(m_Pitch);
        }

        private bool Ended()
        {
            return playing && !m_Loop && m_Clip != null && RawPosition() >= Length;
        }

        // Keeps the position when pitch or loop change what happens next.
        private void Rebase()
        {
            if (!playing) return;
            if (Ended())
            {
                playing = false;
                basePos = 0f;
                return;
            }
            float pos = time;
            if (!paused && Now >= baseTime) baseTime = Now;
            basePos = pos;
        }

        public bool isPlaying
        {
            get
            {
                bool main = playing && !paused && !Ended();
                return main || Now < oneShotUntil;
            }
        }

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (!playing || Ended()) return 0f;
                float pos = RawPosition();
                if (m_Loop && Length > 0f) pos %= Length;
                return pos;
            }
            set
            {
                basePos = Mathf.Max(0f, value);
                if (playing && !paused && Now > baseTime) baseTime = Now;
            }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            basePos = 0f;
            baseTime = Now;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            baseTime = Now + Mathf.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float end = Now + clip.length / Mathf.Max(Mathf.Abs(m_Pitch), 0.0001f);
            if (end > oneShotUntil) oneShotUntil = end;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            basePos = 0f;
            oneShotUntil = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            basePos = RawPosition();
            paused = true;
        }

        public void UnPause()
        {
            if (!playing || !paused) return;
            paused = false;
            baseTime = Mathf.Max(Now, baseTime);
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
