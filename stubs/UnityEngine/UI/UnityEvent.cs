// Stand-in for UnityEngine.Events.UnityEvent, UnityEvent<T0>, UnityEventBase and the UnityAction delegates: lists of runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized: a copy made by Instantiate starts without them, as in Unity.
        [NonSerialized] private List<Delegate> listeners;

        internal List<Delegate> Listeners
        {
            get
            {
                if (listeners == null) listeners = new List<Delegate>();
                return listeners;
            }
        }

        internal void Add(Delegate call)
        {
            if (call != null) Listeners.Add(call);
        }

        internal void Remove(Delegate call)
        {
            Listeners.RemoveAll(d => d.Equals(call));
        }

        // The listeners as they are when Invoke starts; one added or removed during the call waits for the next.
        internal Delegate[] Snapshot()
        {
            return Listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        public int GetPersistentEventCount()
        {
            return 0;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction call) { Add(call); }

        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
