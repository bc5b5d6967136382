// Stand-in for UnityEngine.SceneManagement (Unity engine). No scene exists: loading one records its
// name, unloads the objects of the scene it replaces, makes it the active scene and fires sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;
        internal string sceneName;
        public string name => sceneName ?? "";
        /// <summary>
        /// The path is the name under one fixed folder, whether or not such a scene exists, unlike
        /// Unity, which gives the scene asset's own path.
        /// </summary>
        public string path => "Assets/Scenes/" + name + ".unity";
        public int buildIndex => SceneManager.BuildIndex(name);
        public bool isLoaded { get { var h = handle; return SceneManager.loaded.Any(s => s.handle == h); } }
        public bool IsValid() => handle != 0;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var h = handle; return Runtime.AllGameObjects().Where(g => g.transform.parent == null && g.scene.handle == h).ToArray(); }
        public bool Equals(Scene o) => handle == o.handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        private static int _nextHandle = 1;
        private static Scene _active;
        internal static Scene DontDestroyScene = new Scene { handle = -1, sceneName = "DontDestroyOnLoad" };

        /// <summary>The names of the scenes in build order, as the build settings would list them.</summary>
        public static List<string> BuildScenes { get; } = new List<string>();
        /// <summary>Every scene loaded since the last reset, in order.</summary>
        public static List<string> LoadedSceneNames { get; } = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => BuildScenes.Count;

        internal static int BuildIndex(string name) => BuildScenes.IndexOf(name);

        public static Scene GetActiveScene()
        {
            if (_active.handle == 0)
            {
                _active = new Scene { handle = _nextHandle++, sceneName = "Untitled" };
                loaded.Add(_active);
            }
            return _active;
        }
        /// <summary>
        /// Any scene is accepted and true is returned, unlike Unity, which returns false for a
        /// scene that is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene)
        {
            var old = _active;
            _active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => loaded[index];
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(BuildScenes[sceneBuildIndex], LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(BuildScenes[sceneBuildIndex], mode);
        /// <summary>
        /// The old scene is unloaded and sceneLoaded fires before this call returns, unlike Unity,
        /// which loads the scene on the next frame and refuses a name that is not in the build.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadedSceneNames.Add(sceneName);
            Debug.Log("Scene loaded: " + sceneName);
            var scene = new Scene { handle = _nextHandle++, sceneName = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in loaded.ToList()) Unload(old);
                var previous = _active;
                _active = scene;
                loaded.Add(scene);
                Time.levelLoadTime = Time.time;
                activeSceneChanged?.Invoke(previous, scene);
                // Once awake, the active objects of the new scene and those kept across loads get OnLevelWasLoaded.
                Runtime.Post(() => { foreach (var go in Runtime.AllGameObjects()) if (go.activeInHierarchy && (go.scene == scene || go.dontDestroy)) go.SendMessage("OnLevelWasLoaded", scene.buildIndex); });
            }
            else loaded.Add(scene);
            sceneLoaded?.Invoke(scene, mode);
        }

        private static void Unload(Scene scene)
        {
            foreach (var go in scene.GetRootGameObjects()) Object.DestroyImmediate(go);
            loaded.Remove(scene);
            sceneUnloaded?.Invoke(scene);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(BuildScenes[sceneBuildIndex], LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(BuildScenes[sceneBuildIndex], mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            // The whole load runs in one go on the next frame, unlike Unity, which spreads it over
            // frames and reports progress.
            Runtime.Post(() => { LoadScene(sceneName, mode); op.Complete(); });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(BuildScenes[sceneBuildIndex]);
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            Runtime.Post(() => { if (scene.IsValid()) Unload(scene); op.Complete(); });
            return op;
        }

        /// <summary>
        /// Only the scene field is set, with no check, unlike Unity, which moves only root objects.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneField = scene;

        internal static void ResetScenes()
        {
            loaded.Clear();
            _active = default;
            LoadedSceneNames.Clear();
        }
    }
}
