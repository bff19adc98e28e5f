// Stand-in for the engine's object model (UnityEngine.Object): names, lifetime, the null check on
// destroyed objects, Instantiate (a clone of the whole hierarchy with copies of its serialized
// fields) and the searches the game makes. The work is done by Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : objectName; }
            set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value; }
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool dead(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (dead(a) || dead(b)) return dead(a) && dead(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !dead(o); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent);
        }

        public static void Destroy(Object o)
        {
            if (!dead(o)) Engine.pendingDestroy.Add(o);
        }

        public static void DestroyImmediate(Object o)
        {
            Engine.DestroyNow(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.go;
            if (go != null) go.transform.root.go.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().Where(c => c.go.activeInHierarchy).OfType<T>().ToArray();
        }
    }
}
