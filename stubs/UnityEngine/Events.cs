// Stand-in for UnityEngine.Events: listener lists that are called in order; a failing listener is logged.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners run in the order they were added. RemoveListener drops every equal copy of a
    /// listener. An exception from one listener is logged, and the rest still run.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call) { calls.Add(call); }
        protected void Remove(Delegate call) { calls.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { calls.Clear(); }

        // Runs over a snapshot, so listeners may add or remove listeners of this event.
        protected void Run<TCall>(Action<TCall> run) where TCall : Delegate
        {
            foreach (TCall call in calls.ToArray())
            {
                try { run(call); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Run<UnityAction>(c => c()); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Run<UnityAction<T0>>(c => c(arg0)); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Run<UnityAction<T0, T1>>(c => c(arg0, arg1)); }
    }
}
