// The engine stand-in's core (not an engine type): the frame loop, the lifecycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy), coroutines,
// Invoke, messages by name, cloning for Instantiate, destruction and scene loads. Game callbacks
// run on a task scheduler of the frame loop, so that Task continuations the game attaches run on
// the loop too. An exception thrown by a game callback is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal static readonly FrameScheduler scheduler = new FrameScheduler();
        internal static bool buildingAsset;
        internal static int deferring;
        internal static bool inFrame, quitRequested, quit;
        internal static Action pendingScene;

        internal class Timer { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static void Reset()
        {
            foreach (GameObject go in all.ToList()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            all.Clear(); pendingDestroy.Clear(); routines.Clear(); invokes.Clear();
            deferring = 0; inFrame = quitRequested = quit = false; pendingScene = null;
            scheduler.Clear();
        }

        internal static IEnumerable<Component> Live()
        {
            return all.Where(g => !g.destroyed && !g.asset).SelectMany(g => g.components)
                .Where(c => !c.destroyed).OrderBy(c => c.id).ToList();
        }

        // ---- messages by name ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract);
            return methods[(type, name)] = m;
        }

        internal static void Message(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return;
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return;
            object[] pass = m.GetParameters().Length == 0 ? null : new object[] { args.Length > 0 ? args[0] : null };
            Guard(() =>
            {
                object r = m.Invoke(c, pass);
                if (r is IEnumerator e && c.go.activeInHierarchy) StartRoutine((MonoBehaviour)c, e);
            });
        }

        internal static void Guard(Action a)
        {
            try { Context(a); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        // Runs game code on the frame loop's task scheduler.
        internal static void Context(Action a)
        {
            if (TaskScheduler.Current == scheduler) { a(); return; }
            var task = new Task(a);
            scheduler.inline = task;
            task.RunSynchronously(scheduler);
            if (task.Exception != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        // Runs a call on the frame loop, at the start or the end of the next frame (stand-ins of
        // outside services answer this way).
        internal static void Post(Action a)
        {
            Task.Factory.StartNew(a, CancellationToken.None, TaskCreationOptions.None, scheduler);
        }

        // ---- lifecycle ----

        internal static Component Attach(GameObject go, Type type, bool wake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (wake) Wake(go);
            return c;
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (go.activeInHierarchy && !was) Wake(go);
            else if (!go.activeInHierarchy && was) Sleep(go.t);
        }

        internal static void Wake(GameObject go)
        {
            if (deferring > 0 || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                if (c.destroyed) continue;
                if (!c.awoken) { c.awoken = true; Message(c, "Awake"); }
                if (c is Behaviour b && b.on && !c.live && go.activeInHierarchy && !c.destroyed) { c.live = true; Message(c, "OnEnable"); }
            }
            foreach (Transform child in go.t.children.ToList()) if (child.go.activeInHierarchy) Wake(child.go);
        }

        static void Sleep(Transform t)
        {
            foreach (Component c in t.go.components.ToList())
                if (c.live) { c.live = false; Message(c, "OnDisable"); }
            routines.RemoveAll(r => r.owner.go == t.go);
            foreach (Transform child in t.children.ToList()) Sleep(child);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.on && !b.live && b.go.activeInHierarchy) { b.live = true; Message(b, "OnEnable"); }
            else if (!b.on && b.live) { b.live = false; Message(b, "OnDisable"); }
        }

        // Objects created inside build get Awake and OnEnable together at its end, in creation order.
        internal static void Build(Action build)
        {
            deferring++;
            try { Context(build); }
            finally { deferring--; }
            if (deferring > 0) return;
            foreach (Component c in Live().ToList())
            {
                if (c.destroyed || !c.go.activeInHierarchy) continue;
                if (!c.awoken) { c.awoken = true; Message(c, "Awake"); }
                if (c is Behaviour b && b.on && !c.live && c.go.activeInHierarchy && !c.destroyed) { c.live = true; Message(c, "OnEnable"); }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                if (go.t.parentT != null) go.t.parentT.children.Remove(go.t);
                bool was = go.activeInHierarchy;
                go.t.parentT = null;
                if (was) Sleep(go.t);
                Kill(go.t);
            }
            else if (o is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject, while the engine
                // refuses to destroy a Transform and logs an error instead.
                if (c is Transform) { DestroyNow(c.go); return; }
                if (c.live) { c.live = false; Message(c, "OnDisable"); }
                c.go.components.Remove(c);
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                Forget(c);
            }
            else o.destroyed = true;
        }

        // A parent's OnDestroy runs while its children still stand, then the children go.
        static void Kill(Transform t)
        {
            foreach (Component c in t.go.components.ToList())
            {
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                Forget(c);
            }
            foreach (Transform child in t.children.ToList()) Kill(child);
            t.go.destroyed = true;
            all.Remove(t.go);
        }

        static void Forget(Component c)
        {
            routines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine, started = Time.frameCount };
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            bool more = false;
            Guard(() => more = co.root.MoveNext());
            if (!more || co.done) { co.Stop(); return; }
            object y = co.root.Current;
            if (y is IEnumerator nested) y = StartRoutine(co.owner, nested);
            co.wait = y;
            co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds
                : y is WaitForSecondsRealtime r ? Time.unscaledTime + r.seconds : 0;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.resumeAt;
            if (y is WaitForSecondsRealtime) return Time.unscaledTime >= co.resumeAt;
            if (y is Coroutine c) return c.done;
            if (y is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToList())
            {
                if (co.done || !routines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.Stop(); continue; }
                if ((co.started < Time.frameCount || endOfFrame) && Ready(co, endOfFrame)) Step(co);
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            if (quit) return;
            // A load asked for between frames (the host's tap) ends the frame that handled the tap,
            // so it comes before this frame's coroutines resume, as the engine orders it.
            if (pendingScene != null) { Action early = pendingScene; pendingScene = null; early(); }
            inFrame = true;
            Time.BeginFrame();
            Context(() =>
            {
                scheduler.RunQueued();
                StartPass();
                // FixedUpdate runs exactly once a frame here, and not at all while timeScale is 0.
                // The engine runs it as many times as fixed time steps fit into the elapsed time,
                // which can be zero or several times in one frame.
                if (Time.timeScale > 0) Each("FixedUpdate");
                Each("Update");
                RunRoutines(false);
                foreach (Timer t in invokes.ToList())
                {
                    if (Time.time < t.at || !invokes.Contains(t)) continue;
                    if (t.repeat >= 0) t.at += Mathf.Max(t.repeat, 0.0001f); else invokes.Remove(t);
                    if (!t.owner.destroyed) Message(t.owner, t.method);
                }
                Each("LateUpdate");
                scheduler.RunQueued();
                RunRoutines(true);
                foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
                pendingDestroy.Clear();
                StartPass();
            });
            if (pendingScene != null) { Action load = pendingScene; pendingScene = null; load(); }
            inFrame = false;
            if (quitRequested) Quit();
        }

        // Start runs again for what a Start made, until nothing new waits; what the rest of the
        // frame made is started before the frame ends.
        static void StartPass()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (Component c in Live().ToList())
                    if (c.live && !c.started && !c.destroyed && c is MonoBehaviour) { c.started = more = true; Message(c, "Start"); }
            }
        }

        static void Each(string message)
        {
            foreach (Component c in Live().ToList())
                if (c.started && c.live && !c.destroyed) Message(c, message);
        }

        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            foreach (Component c in Live().Where(c => c.go.activeInHierarchy).ToList())
            {
                Message(c, "OnApplicationQuit");
            }
            foreach (GameObject go in all.Where(g => g.t.parentT == null && !g.asset).ToList()) Guard(() => DestroyNow(go));
            PlayerPrefs.Save();
        }

        // ---- cloning ----

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.go;
            // An original that is neither a GameObject nor a component, such as a
            // ScriptableObject, comes back here as the same instance, while the engine's
            // Instantiate returns a new copy of it.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source.t, map).go;
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, from.GetType(), map);
            if (parent != null) { copy.t.parentT = parent; parent.children.Add(copy.t); }
            if (deferring == 0) Wake(copy);
            return (T)map[original];
        }

        static Transform Copy(Transform t, Dictionary<Object, Object> map)
        {
            var go = new GameObject(t.go.name) { active = t.go.active, layer = t.go.layer };
            map[t.go] = go;
            map[t] = go.t;
            foreach (Component c in t.go.components)
            {
                if (c is Transform) continue;
                map[c] = Attach(go, c.GetType(), false);
            }
            foreach (Transform child in t.children)
            {
                Transform ct = Copy(child, map);
                ct.parentT = go.t;
                go.t.children.Add(ct);
            }
            return go.t;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            bool engine = f.DeclaringType.Assembly == typeof(Engine).Assembly;
            // A private field in the game's own code is left uncopied here even when it carries
            // [SerializeField]. The engine serializes such fields, so it would copy them onto the
            // clone.
            return (engine || f.IsPublic) && Serializable(f.FieldType);
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            // A struct defined by the game is copied here even without [Serializable]. The engine
            // serializes a custom struct only when it is marked [Serializable], as it does for
            // classes.
            return t.IsValueType || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            object target = v.GetType().IsValueType ? v : New(v.GetType());
            CopyFields(v, target, v.GetType(), map);
            return target;
        }
    }

    // Runs continuations of tasks on the frame loop.
    internal sealed class FrameScheduler : TaskScheduler
    {
        readonly List<Task> queue = new List<Task>();
        internal Task inline;

        internal void Clear() { lock (queue) queue.Clear(); }

        internal void RunQueued()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                Task[] now;
                lock (queue) { now = queue.ToArray(); queue.Clear(); }
                if (now.Length == 0) return;
                foreach (Task t in now)
                {
                    TryExecuteTask(t);
                    if (t.IsFaulted) Debug.LogException(t.Exception.InnerException);
                }
            }
        }

        protected override void QueueTask(Task task) { lock (queue) queue.Add(task); }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (task != inline) return false;
            inline = null;
            return TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
    }
}
