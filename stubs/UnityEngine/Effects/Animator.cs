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

        public void SetBool(string name, bool value) { Bools[name] = value; }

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
