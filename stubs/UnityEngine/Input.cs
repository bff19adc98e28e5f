// Stand-in for the engine's Input: it reads what the host sets (Host.Touches, Host.Axis,
// Host.Press); nothing is touched or pressed otherwise. A pressed button is down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        internal Vector2 at;
        public Vector2 position { get { return at; } }
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, int> downAt = new Dictionary<string, int>();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static bool GetButtonDown(string buttonName) { return downAt.TryGetValue(buttonName, out int f) && f == Time.frameCount; }

        internal static void Reset() { touches.Clear(); axes.Clear(); downAt.Clear(); }
    }
}
