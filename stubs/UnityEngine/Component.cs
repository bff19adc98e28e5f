// Stand-in for the engine's Component, Behaviour and MonoBehaviour: component searches, the
// enabled flag, messages by name, coroutines and Invoke. The lifecycle itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, live;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.t; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(go.t, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.go.activeInHierarchy) return;
            found.AddRange(t.go.components.OfType<T>());
            foreach (Transform child in t.children.ToList()) Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = go.t; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                T c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// The options go unused in both message methods, whereas Unity reports an error under
        /// RequireReceiver when no component has the method.
        /// </summary>
        public void SendMessage(string method, SendMessageOptions options)
        {
            foreach (Component c in go.components.ToList()) Engine.Message(c, method);
        }

        public void SendMessageUpwards(string method, SendMessageOptions options)
        {
            for (Transform t = go.t; t != null; t = t.parentT)
                foreach (Component c in t.go.components.ToList()) Engine.Message(c, method);
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.routines.Where(c => c.owner == this && c.root == routine).ToList()) c.Stop();
        }

        public void Invoke(string method, float time)
        {
            Engine.invokes.Add(new Engine.Timer { owner = this, method = method, at = Time.time + time, repeat = -1 });
        }

        public void InvokeRepeating(string method, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Timer { owner = this, method = method, at = Time.time + time, repeat = repeatRate });
        }
    }
}
