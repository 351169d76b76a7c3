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
        // The listeners stand in for Unity's persistent calls too: Instantiate copies them through CopyCalls.
        [NonSerialized] List<Delegate> m_Calls;

        internal void AddCall(Delegate call) { if (call != null) (m_Calls ??= new List<Delegate>()).Add(call); }
        internal void RemoveCall(Delegate call) { if (call != null) m_Calls?.RemoveAll(d => d.Equals(call)); }
        internal Delegate[] Calls() => m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray();
        // As Unity copies persistent calls: a call on an object of the copied hierarchy goes to that object's copy.
        internal void CopyCalls(UnityEventBase src, Dictionary<Object, Object> map)
        {
            foreach (var d in src.Calls())
                AddCall(d.Target is Object o && map.TryGetValue(o, out var c) ? Delegate.CreateDelegate(d.GetType(), c, d.Method) : d);
        }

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
