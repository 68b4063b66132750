// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents with runtime listeners and persistent ones (the
// Inspector's, each a target's method with a fixed argument or none, switched on and off by their call state); the host
// adds the persistent ones through UnityEditor.Events.UnityEventTools, as the Inspector does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();
        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            if (index < m_PersistentCalls.Count) m_PersistentCalls[index].callState = state;
        }

        // The persistent listeners come first, each called unless it is switched off.
        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.callState == UnityEventCallState.Off || !call.target) continue;
                Type[] types = call.argument == null ? Type.EmptyTypes : new[] { typeof(string) };
                try
                {
                    // Only public methods that take one string or nothing are found here; Unity
                    // also binds non-public methods and int, float, bool or object arguments.
                    call.target.GetType().GetMethod(call.methodName, types).Invoke(call.target, call.argument == null ? null : new object[] { call.argument });
                }
                catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        public void RemoveAllListeners() => listeners.Clear();

        protected void Add(Delegate d)
        {
            if (d != null) listeners.Add(d);
        }

        /// <summary>
        /// Only the first matching listener is removed; Unity removes every runtime listener with
        /// the same target and method.
        /// </summary>
        protected void Remove(Delegate d)
        {
            int i = listeners.FindIndex(x => Equals(x, d));
            if (i >= 0) listeners.RemoveAt(i);
        }

        protected Delegate[] Snapshot() => listeners.ToArray();

        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction d in Snapshot()) d();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> d in Snapshot()) d(arg0);
        }
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => Add(unityEvent, call, null);

        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) => Add(unityEvent, call, argument);

        static void Add(UnityEventBase unityEvent, Delegate call, string argument) =>
            unityEvent.m_PersistentCalls.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name, argument = argument });
    }
}
