// The host's part of the engine stand-in (not an engine type): the calls the game never makes,
// which the example and the tests use to play the engine's part: start afresh over a data
// folder, run frames, pause the app, register resources and prefabs, build a scene, add a
// component the way a loaded scene holds it, run a call on the frame loop, read the log, set the
// screen size, touch, hold an axis or press a button, tap or click an object through the pointer
// handlers, wire a listener as a scene or prefab does, put an object on a (named) layer and mark
// the main camera; and reset the outside services' stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static bool echo;
        public static readonly List<string> log = new List<string>();
        public static readonly List<string> errors = new List<string>();

        internal static void Write(string message, bool error)
        {
            log.Add(message);
            if (error) errors.Add(message);
            if (echo) (error ? Console.Error : Console.Out).WriteLine(message);
        }

        // A fresh start of the program over the data folder (null keeps the current one).
        public static void Start(string dataFolder)
        {
            Engine.Reset();
            Time.Reset();
            if (dataFolder != null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataFolder);
            PlayerPrefs.Forget();
            Resources.assets.Clear();
            Shader.globals.Clear();
            SceneManager.Reset();
            Screen.Reset();
            Input.Reset();
            LayerMask.Reset();
            Camera.all.Clear();
            Collider2D.all.Clear();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Firebase.FirebaseApp.Reset();
            log.Clear();
            errors.Clear();
        }

        public static bool quit { get { return Engine.quit; } }

        // The device sends the app to the background (true) or brings it back (false).
        public static void Pause(bool paused)
        {
            Engine.Context(() =>
            {
                foreach (Component c in Engine.Live().Where(c => c.go.activeInHierarchy).ToList()) Engine.Message(c, "OnApplicationPause", paused);
            });
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.quit; i++) Engine.Frame();
        }

        public static void Seconds(float seconds) { Frames(Mathf.CeilToInt(seconds / Time.step)); }

        // Runs a call of the game's code as the frame loop runs it; its exceptions reach the caller.
        public static void Do(Action call) { Engine.Context(call); }

        // Objects created inside build are a scene: all get Awake and OnEnable at its end.
        public static void Scene(Action build) { Engine.Build(build); }

        public static void OnSceneLoaded(string scene, Action build)
        {
            SceneManager.sceneLoaded += (s, mode) => { if (s.name == scene) build(); };
        }

        public static void Register(string path, Object asset) { Resources.assets[path] = asset; }

        // A prefab: objects made inside build are not in the scene; Instantiate clones them.
        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            bool was = Engine.buildingAsset;
            Engine.buildingAsset = true;
            try
            {
                var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                Engine.Context(() => build(root));
                if (path.Contains('/')) Register(path, root);
                return root;
            }
            finally { Engine.buildingAsset = was; }
        }

        // Wires a listener as a scene or prefab does: a method of an object, kept with the event, so
        // that Instantiate copies it pointed at the copy's counterpart of the target.
        public static void Wire(Events.UnityEventBase onEvent, Object target, string method)
        {
            onEvent.persistent.Add(new Events.PersistentCall { target = target, method = method });
        }

        public static GameObject Object(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static void ScreenSize(int width, int height) { Screen.w = width; Screen.h = height; }

        // The fingers on the screen from now on (none: no touch).
        public static void Touches(params Vector2[] positions)
        {
            Input.touches.Clear();
            foreach (Vector2 p in positions) Input.touches.Add(new Touch { at = p });
        }

        // An axis ("Horizontal", "Vertical") held at a value from now on (0 lets it go).
        public static void Axis(string name, float value) { Input.axes[name] = value; }

        // A button ("Cancel") is down during the next frame only.
        public static void Press(string button) { Input.downAt[button] = Time.frameCount + 1; }

        // Layers filter Physics2D queries by the mask bit 1 << layer.
        public static void SetLayer(GameObject go, int layer) { go.layer = layer; }

        public static void NameLayer(string name, int layer) { LayerMask.names[name] = layer; }

        // Tags the camera as the main one (Camera.main), and no other.
        public static void MainCamera(Camera camera)
        {
            foreach (Camera c in Camera.all) c.isMain = c == camera;
            camera.isMain = true;
        }

        // Adds a component as a loaded scene holds it: public fields left null get an empty array
        // or list, a new [Serializable] instance, "" for a string, and a blank placeholder for an
        // engine object (a GameObject, a component on its own object, a sprite...); a reference to
        // one of the game's own components stays null.
        public static T Add<T>(GameObject go) where T : Component
        {
            T c = null;
            Engine.Context(() =>
            {
                c = (T)Engine.Attach(go, typeof(T), false);
                Fill(c, go, 0);
                Engine.Wake(go);
            });
            return c;
        }

        static void Fill(object target, GameObject owner, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Host).Assembly) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !Engine.Serializable(f.FieldType)) continue;
                    object v = f.GetValue(target);
                    if (v == null) f.SetValue(target, v = Placeholder(f.FieldType, f.Name, owner, depth));
                    else if (depth < 5 && !(v is Object) && !(v is string) && !(v is IEnumerable) && !f.FieldType.IsValueType)
                        Fill(v, owner, depth + 1);
                }
            }
        }

        static object Placeholder(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(type)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.Assembly != typeof(Host).Assembly || type.IsAbstract) return null;
                if (type == typeof(Sprite)) return Sprite.Blank(name);
                if (type == typeof(Texture2D)) return new Texture2D(1, 1, TextureFormat.RGB24, false);
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Engine.New(type);
                var go = new GameObject(name);
                Transform under = owner.transform;
                while (under != null && !under.go.asset) under = under.parentT;
                if (under != null) { go.t.parentT = owner.t; owner.t.children.Add(go.t); }
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform) || type == typeof(RectTransform)) return go.t;
                Component c = Engine.Attach(go, type, false);
                Engine.Wake(go);
                return c;
            }
            if (depth >= 5 || type.IsValueType) return null;
            object value = Engine.New(type);
            Fill(value, owner, depth + 1);
            return value;
        }

        // Taps a UI object as a touch does (a hidden one gets no tap): pointer down, up and click
        // go to the first object up from target that handles each (a Button's onClick, a
        // Toggle's flip, the game's handlers).
        public static void Click(GameObject target)
        {
            if (!target.activeInHierarchy) return;
            var data = new PointerEventData(null) { position = Vector2.zero, button = PointerEventData.InputButton.Left };
            Pointer<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            Pointer<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            Pointer<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
        }

        // Sends one pointer event as the engine's event system does; a handler's exception is logged.
        public static void Pointer<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> send) where T : class, IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parentT)
            {
                List<T> handlers = t.go.components.Where(c => c is Behaviour b && b.enabled && t.go.activeInHierarchy).OfType<T>().ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) Engine.Guard(() => send(h, data));
                return;
            }
        }
    }
}
