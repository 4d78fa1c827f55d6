// Stand-in for UnityEngine.AudioSource: what it plays and how, with a play position that runs in real time (a non-looping clip ends after its length).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private float m_Pitch = 1f;
        private bool m_Loop;

        // Playback: started (a delayed start counts as playing), and the position basePos at real time baseTime.
        [NonSerialized] private bool playing;
        [NonSerialized] private float basePos;
        [NonSerialized] private float baseTime;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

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

        // As in Unity it defaults to true: the source plays its clip each time it is enabled.
        public bool playOnAwake { get; set; } = true;

        private static float Now { get { return Time.realtimeSinceStartup; } }

        private float Length { get { return clip != null ? clip.length : 0f; } }

        // Position along the clip, unbounded: past the length for a clip that has ended.
        private float RawPosition()
        {
            if (!playing || Now < baseTime) return basePos;
            return basePos + (Now - baseTime) * Mathf.Abs(m_Pitch);
        }

        private bool Ended()
        {
            return playing && !m_Loop && clip != null && RawPosition() >= Length;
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
            float pos = RawPosition();
            if (m_Loop && Length > 0f) pos %= Length;
            if (Now >= baseTime) baseTime = Now;
            basePos = pos;
        }

        public bool isPlaying { get { return playing && !Ended(); } }

        public void Play()
        {
            playing = true;
            basePos = 0f;
            baseTime = Now;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            baseTime = Now + Mathf.Max(0f, delay);
        }

        public void Stop()
        {
            playing = false;
            basePos = 0f;
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
