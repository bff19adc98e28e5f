// Stand-in for the engine's console: messages go to the host's log (Host.log; errors and
// exceptions also to Host.errors) and, when Host.echo is on, to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.Write(message?.ToString() ?? "Null", false); }
        public static void LogError(object message) { Host.Write(message?.ToString() ?? "Null", true); }
        internal static void LogException(Exception e) { Host.Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, true); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
