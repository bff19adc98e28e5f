// Stand-in for the engine's Application: the data folder (set by the GAME_DATA_DIR environment
// variable, else ./data), Quit (OnApplicationQuit, then every object goes and the prefs are
// saved; the frame loop ends) and OpenURL (logged).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 0, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, Portuguese = 28 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(dir);
                return Path.GetFullPath(dir).Replace('\\', '/').TrimEnd('/');
            }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit()
        {
            if (Engine.inFrame) Engine.quitRequested = true;
            else Engine.Context(Engine.Quit);
        }
    }
}
