// Stand-in for Unity's UnityEngine.Events: listeners called in order; when the host itself invokes an event
// (a click, not game code), an exception is logged with Debug.LogException as Unity's event system does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners are copied before each run, so any added during an invocation wait for the next
    /// one; null listeners are dropped, and a logged exception ends the loop early, while one
    /// thrown when Host.Depth is above zero reaches the caller unlogged.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> Listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) Listeners.Add(call);
        }

        protected void Run<TCall>(Action<TCall> invoke) where TCall : Delegate
        {
            Delegate[] calls = Listeners.ToArray();
            if (Host.Depth > 0)
            {
                foreach (Delegate call in calls) invoke((TCall)call);
                return;
            }
            Host.Depth++;
            try
            {
                foreach (Delegate call in calls) invoke((TCall)call);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Host.Depth--;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { Run<UnityAction>(a => a()); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { Run<UnityAction<T0>>(a => a(arg0)); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { Run<UnityAction<T0, T1>>(a => a(arg0, arg1)); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { Run<UnityAction<T0, T1, T2, T3>>(a => a(arg0, arg1, arg2, arg3)); }
    }
}
