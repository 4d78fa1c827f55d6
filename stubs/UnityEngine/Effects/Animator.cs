// Stand-in for UnityEngine.Animator and AnimatorStateInfo: parameters (bool, float, int, trigger) and the state last played, held; no clips run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] private float m_Speed = 1f;
        [NonSerialized] private Dictionary<string, bool> bools;
        [NonSerialized] private Dictionary<string, float> floats;
        [NonSerialized] private Dictionary<string, int> ints;
        [NonSerialized] private string state;

        private Dictionary<string, bool> Bools { get { return bools ?? (bools = new Dictionary<string, bool>()); } }

        private Dictionary<string, float> Floats { get { return floats ?? (floats = new Dictionary<string, float>()); } }

        private Dictionary<string, int> Ints { get { return ints ?? (ints = new Dictionary<string, int>()); } }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        // Animation events as the clips hold them: when a bool parameter takes a value, the clip
        // it starts calls a method on the object's scripts after its length (scaled time).
        [Serializable]
        private class ClipEvent
        {
            public string parameter, function;
            public bool value;
            public float time;
        }

        [SerializeField] private List<ClipEvent> m_Events = new List<ClipEvent>();
        [NonSerialized] private List<KeyValuePair<ClipEvent, float>> pending;

        /// <summary>The stand-in's clip with an event: setting the bool parameter to value calls function after time seconds.</summary>
        public void AddEvent(string parameter, bool value, float time, string function)
        {
            m_Events.Add(new ClipEvent { parameter = parameter, value = value, time = time, function = function });
        }

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
            if (pending != null) pending.RemoveAll(p => p.Key.parameter == name);
            foreach (ClipEvent e in m_Events)
                if (e.parameter == name && e.value == value) (pending ?? (pending = new List<KeyValuePair<ClipEvent, float>>())).Add(new KeyValuePair<ClipEvent, float>(e, Time.time + e.time));
        }

        private void Update()
        {
            if (pending == null) return;
            foreach (var p in pending.ToArray())
            {
                if (p.Value > Time.time || !pending.Remove(p)) continue;
                foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>()) Host.Call(m, p.Key.function);
            }
        }

        // Reads a trigger too, as Unity's GetBool does: true from SetTrigger until ResetTrigger (no transition consumes it here).
        public bool GetBool(string name)
        {
            bool b;
            return Bools.TryGetValue(name, out b) && b;
        }

        public void SetTrigger(string name) { Bools[name] = true; }

        public void ResetTrigger(string name) { Bools[name] = false; }

        public void SetFloat(string name, float value) { Floats[name] = value; }

        public float GetFloat(string name)
        {
            float f;
            return Floats.TryGetValue(name, out f) ? f : 0f;
        }

        public void SetInteger(string name, int value) { Ints[name] = value; }

        public int GetInteger(string name)
        {
            int i;
            return Ints.TryGetValue(name, out i) ? i : 0;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }

        // The state last given to Play (layer ignored); no state machine runs, so none is entered otherwise.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name) { m_Name = name; }

        public bool IsName(string name) { return m_Name != null && m_Name == name; }
    }
}
