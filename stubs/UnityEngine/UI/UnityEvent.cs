// Stand-in for UnityEngine.Events.UnityEvent, UnityEvent<T0>, UnityEventBase and the UnityAction delegates: lists of runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized: a copy made by Instantiate starts without them, as in Unity.
        [NonSerialized] private List<Delegate> listeners;

        internal List<Delegate> Listeners { get { return listeners ?? (listeners = new List<Delegate>()); } }

        internal void Add(Delegate call)
        {
            if (call != null) Listeners.Add(call);
        }

        public void RemoveAllListeners() { Listeners.Clear(); }
    }

    // Invoke calls the listeners there when it starts; one added during the call waits for the next.
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (Delegate d in Listeners.ToArray()) ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
