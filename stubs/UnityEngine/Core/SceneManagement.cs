// Stand-in for the Unity engine: SceneManager; a load clears the scene and lets the host lay out the named one.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        private static string _active = "";
        private static string _pending;
        private static AsyncOperation _pendingOperation;

        /// <summary>Raised when a scene has loaded; the host lays out its objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(_active);

        /// <summary>Completes at the end of this frame, as Unity's does on the next.</summary>
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            _pending = sceneName;
            _pendingOperation = new AsyncOperation();
            return _pendingOperation;
        }

        internal static void RunPendingLoad()
        {
            if (_pending == null) return;
            var name = _pending;
            var op = _pendingOperation;
            _pending = null;
            _pendingOperation = null;
            foreach (var go in Engine.GameObjects.ToArray())
                if (go && go.transform.parent == null && !go.dontDestroyOnLoad)
                    Engine.DestroyNow(go);
            _active = name;
            sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single);
            op.Complete();
        }

        internal static void Reset()
        {
            _active = "";
            _pending = null;
            _pendingOperation = null;
            sceneLoaded = null;
        }
    }
}
