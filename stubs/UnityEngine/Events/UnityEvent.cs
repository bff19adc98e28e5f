// Stand-in for the engine's UnityEvent: a list of listeners that Invoke calls in order. A scene or
// prefab wires a listener to a method of an object (Host.Wire); such listeners are serialized, so
// Instantiate copies them onto the copy, pointed at the copy's counterpart of their target. Those
// run first, then the listeners added at run time, which Instantiate does not copy, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        internal Delegate[] Calls() { return calls == null ? new Delegate[0] : calls.ToArray(); }
        internal void Add(Delegate call) { (calls = calls ?? new List<Delegate>()).Add(call); }

        // A wired method gets the event's argument when it takes one.
        internal void InvokeWired(object[] args)
        {
            foreach (PersistentCall call in persistent.ToList())
            {
                if (call.target == null) continue;
                MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(x => x.Name == call.method && x.GetParameters().Length <= args.Length);
                try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { InvokeWired(new object[0]); foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { InvokeWired(new object[] { arg0 }); foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }
}
