// Stand-in for the engine's UnityEvent: a list of listeners that Invoke calls in order. Scenes
// wire them in the engine; here the host's part adds them with AddListener. Listeners added at
// run time are not copied by Instantiate, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();

        internal Delegate[] Calls() { return calls == null ? new Delegate[0] : calls.ToArray(); }
        internal void Add(Delegate call) { (calls = calls ?? new List<Delegate>()).Add(call); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }
}
