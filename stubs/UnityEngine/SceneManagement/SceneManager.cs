// Stand-in for the engine's scene loading. Build index 0 is the first scene and 1 is "Game".
// No scene file exists: a load, at the end of the frame, destroys what DontDestroyOnLoad did not
// keep and raises sceneLoaded, where the host's part creates what the scene holds.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public class SceneManager
    {
        internal static string[] scenes = { "Start", "Game" };
        internal static Scene active = new Scene { name = "Start", buildIndex = 0 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string name) { LoadScene(Array.IndexOf(scenes, name), LoadSceneMode.Single); }

        public static void LoadScene(int index, LoadSceneMode mode)
        {
            Engine.pendingScene = () => Load(index);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            int index = Array.IndexOf(scenes, name);
            var op = new AsyncOperation();
            Engine.pendingScene = () =>
            {
                if (op.allow) { Load(index); op.done = true; }
                else op.onAllowed = () => Engine.pendingScene = () => { Load(index); op.done = true; };
            };
            return op;
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            active = new Scene { name = scenes[0], buildIndex = 0 };
        }

        internal static void Load(int index)
        {
            if (index < 0) { Debug.LogError("Scene couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (GameObject go in Engine.all.FindAll(g => g.t.parentT == null && !g.keep && !g.asset))
                Engine.Guard(() => Engine.DestroyNow(go));
            active = new Scene { name = scenes[index], buildIndex = index };
            Engine.Build(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
        }
    }
}
