// Stand-in for the engine's Resources folder: Load returns what the host's part registered
// under that path (Host.Register), else null; a Sprite with nothing registered is a blank
// placeholder, as missing art is blank.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out Object o) && o is T t) return t;
            if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Blank(path);
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return assets.Where(p => p.Key.StartsWith(path)).Select(p => p.Value).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { loaded = Load<T>(path), done = true };
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
    }
}
