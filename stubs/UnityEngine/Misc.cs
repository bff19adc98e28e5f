// Stand-in for small engine types: attributes the game's fields carry, the cursor and the
// shader globals (kept, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PropertyAttribute : Attribute { }

    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }

    public sealed class HideInInspector : Attribute { public HideInInspector() { } }

    public sealed class ExecuteInEditMode : Attribute { public ExecuteInEditMode() { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public sealed class Shader : Object
    {
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        /// <summary>
        /// Returns a new Shader for any name, even one naming no shader, where Unity's Shader.Find
        /// returns null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
