// Stand-in for UnityEngine.Events: UnityEvent with persistent calls (target object, method name, argument) as
// the inspector stores them, so that Instantiate's copy points at the copy, and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object[] arguments;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>What the inspector does when a designer wires the event to a public method (host side).</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments.Length == 0 ? null : arguments });
        }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }

        protected void InvokeAll(object[] dynamicArgs)
        {
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (call.target == null) continue;
                object[] args = call.arguments ?? dynamicArgs;
                // A call without arguments of its own takes the event's, or none (the inspector's "void" calls).
                MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(x => x.Name == call.methodName).OrderByDescending(x => x.GetParameters().Length)
                    .FirstOrDefault(x => x.GetParameters().Length == args.Length || (call.arguments == null && x.GetParameters().Length == 0));
                if (m == null) { Debug.LogError("No method " + call.methodName + " on " + call.target); continue; }
                try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            foreach (Delegate d in listeners.ToList()) d.DynamicInvoke(dynamicArgs);
        }

        public void RemoveAllListeners() { listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
