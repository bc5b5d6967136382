// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent, which
// keep their listeners and call them on Invoke. Listeners added in code are not copied by
// Instantiate, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneEvent();
        public abstract void RemoveAllListeners();
        /// <summary>
        /// Persistent listeners always count as zero here, and their state setter does nothing.
        /// </summary>
        public int GetPersistentEventCount() => 0;
        public string GetPersistentMethodName(int index) => null;
        public Object GetPersistentTarget(int index) => null;
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
    }

    [Serializable]
    public abstract class UnityEventBase<TDelegate> : UnityEventBase where TDelegate : Delegate
    {
        protected List<TDelegate> listeners = new List<TDelegate>();
        public void AddListener(TDelegate call) => listeners.Add(call);
        public void RemoveListener(TDelegate call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        /// <summary>The runtime listeners' count (for the stand-in's users).</summary>
        public int ListenerCount => listeners.Count;
        internal override UnityEventBase CloneEvent()
        {
            var copy = (UnityEventBase<TDelegate>)MemberwiseClone();
            copy.listeners = new List<TDelegate>();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in listeners.ToArray()) l(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var l in listeners.ToArray()) l(arg0, arg1, arg2); }
    }
}
