// Stand-in for Unity's engine: SceneManagement; a scene is loaded by running the builder registered with EngineLoop.
namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded;   // in the loaded list (isLoaded)
        internal bool live;     // built: its objects get messages
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>
    /// Only name, isLoaded and GetRootGameObjects are present. Unity's Scene also has members such
    /// as buildIndex, path and IsValid, and equality operators.
    /// </summary>
    public struct Scene
    {
        internal SceneData data;
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public GameObject[] GetRootGameObjects()
        {
            SceneData sd = data;
            return EngineLoop.objects.FindAll(go => !go.destroyed && go.transform.parent_t == null && go.scene_data == sd).ToArray();
        }
    }

    public static class SceneManager
    {
        public static int sceneCount => EngineLoop.loaded_scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene { data = EngineLoop.loaded_scenes[index] };
        public static Scene GetActiveScene() => new Scene { data = EngineLoop.active_scene };

        // Unity loads a scene named this way at the end of the frame.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineLoop.pending_loads.Add((sceneName, mode));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { scene_name = sceneName, mode = mode };
            EngineLoop.operations.Add(op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= EngineLoop.scene_order.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
                return null;
            }
            return LoadSceneAsync(EngineLoop.scene_order[sceneBuildIndex], mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!EngineLoop.loaded_scenes.Exists(s => s.name == sceneName))
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            var op = new AsyncOperation { scene_name = sceneName, unload = true };
            EngineLoop.operations.Add(op);
            return op;
        }
    }
}
