// Stand-in for UnityEngine.Animator: bool and trigger parameters held, and the stand-in's clip events; no clips run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Animation events as the clips hold them: when a bool parameter takes a value, the clip
        // it starts calls a method on the object's scripts after its length (scaled time).
        private class ClipEvent
        {
            public string parameter, function;
            public bool value;
            public float time;
        }

        private List<ClipEvent> events = new List<ClipEvent>();
        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private List<KeyValuePair<ClipEvent, float>> pending = new List<KeyValuePair<ClipEvent, float>>();

        // The stand-in's own: setting the bool parameter to value calls function after time seconds.
        public void AddEvent(string parameter, bool value, float time, string function)
        {
            events.Add(new ClipEvent { parameter = parameter, value = value, time = time, function = function });
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            pending.RemoveAll(p => p.Key.parameter == name);
            foreach (ClipEvent e in events)
                if (e.parameter == name && e.value == value) pending.Add(new KeyValuePair<ClipEvent, float>(e, Time.time + e.time));
        }

        private void Update()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.Value > Time.time || !pending.Remove(p)) continue;
                foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>()) Host.Call(m, p.Key.function);
            }
        }

        // Reads a trigger too: true from SetTrigger on (no transition consumes it here).
        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool b) && b;
        }

        public void SetTrigger(string name) { bools[name] = true; }

        // Nothing reads a float parameter back here.
        public void SetFloat(string name, float value) { }
    }
}
