// Stand-in for UnityEngine.SceneManagement: scenes are laid out by builders that the host registers.
namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        public string name { get; internal set; }
        public bool isLoaded => name != null && Engine.IsLoaded(name);
    }

    public static class SceneManager {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            if (mode == LoadSceneMode.Single) {
                foreach (string loaded in Engine.loadedScenes.ToArray()) Engine.UnloadScene(loaded);
            }
            // The scene loads at once, and the operation handed back is already done, whereas
            // Unity's LoadSceneAsync completes over later frames.
            return Engine.LoadScene(sceneName) ? new AsyncOperation { isDone = true } : null;
        }

        public static bool UnloadScene(string sceneName) => Engine.UnloadScene(sceneName);

        public static Scene GetSceneByName(string name) => new Scene { name = Engine.loadedScenes.Contains(name) ? name : null };

        public static bool SetActiveScene(Scene scene) {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.name;
            return true;
        }
    }
}
