// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent, UnityEvent<T0>, UnityAction delegates — runtime listeners kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized in Unity, so Instantiate does not copy them.
        [NonSerialized] List<Delegate> m_Calls;

        internal void AddCall(Delegate call) { if (call != null) (m_Calls ??= new List<Delegate>()).Add(call); }
        internal void RemoveCall(Delegate call) { if (call != null) m_Calls?.RemoveAll(d => d.Equals(call)); }
        internal Delegate[] Calls() => m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray();

        public void RemoveAllListeners() => m_Calls?.Clear();
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (UnityAction d in Calls()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Calls()) d(arg0); }
    }
}
