// Stand-in for the engine's Camera, Screen, SleepTimeout and SystemInfo. Cameras are orthographic:
// the screen and viewport conversions are computed from the camera's position, rotation,
// orthographicSize and the screen size (the target texture's, when it has one); z passes through
// as the distance from the camera. Camera.main is the first enabled camera on an active object
// that the host marked as the main one (Host.MainCamera), else the first enabled camera. Nothing
// is drawn. The screen is 1280x720 unless the host sets it (Host.ScreenSize).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        internal bool isMain;
        internal float size = 5;
        internal Color background;
        internal RenderTexture target;

        public Camera() { all.Add(this); }

        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                List<Camera> live = all.Where(c => c.on && c.go.activeInHierarchy).ToList();
                return live.FirstOrDefault(c => c.isMain) ?? live.FirstOrDefault();
            }
        }

        public float orthographicSize { get { return size; } set { size = value; } }
        public Color backgroundColor { set { background = value; } }
        public RenderTexture targetTexture { set { target = value; } }

        // Copies the camera's settings, and its transform and layer, as the engine does.
        public void CopyFrom(Camera other)
        {
            size = other.size;
            background = other.background;
            target = other.target;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            go.layer = other.go.layer;
        }

        float pixelWidth { get { return target != null ? target.width : Screen.width; } }
        float pixelHeight { get { return target != null ? target.height : Screen.height; } }

        // Viewport (0..1 across the view, z the distance) to world and back.
        Vector3 FromViewport(float x, float y, float z)
        {
            float aspect = pixelWidth / pixelHeight;
            var local = new Vector3((x * 2 - 1) * size * aspect, (y * 2 - 1) * size, z);
            return transform.position + transform.rotation * local;
        }

        Vector3 ToViewport(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float aspect = pixelWidth / pixelHeight;
            return new Vector3((local.x / (size * aspect) + 1) / 2, (local.y / size + 1) / 2, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) { return FromViewport(position.x, position.y, position.z); }

        public Vector3 WorldToViewportPoint(Vector3 position) { return ToViewport(position); }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return FromViewport(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = ToViewport(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }

    public static class Screen
    {
        internal static int w = 1280, h = 720, sleep = SleepTimeout.SystemSetting;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static int sleepTimeout { set { sleep = value; } }

        internal static void Reset() { w = 1280; h = 720; sleep = SleepTimeout.SystemSetting; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static int graphicsMemorySize { get { return 1024; } }

        // Made once per data folder and kept in a file there, as a device keeps its own.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(file))
                {
                    string kept = File.ReadAllText(file).Trim();
                    if (kept.Length > 0) return kept;
                }
                string made = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, made);
                return made;
            }
        }
    }
}
