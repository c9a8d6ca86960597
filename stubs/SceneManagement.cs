// Stand-in for Unity's scene management (UnityEngine.SceneManagement), written from how src/
// calls it. Scenes are not files here: the start hands in, for each scene name, the code that
// builds that scene's objects, and LoadScene runs it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { return name != null && SceneManager.loaded.Contains(name); } }
    }

    public static class SceneManager
    {
        internal static IDictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> loaded = new List<string>();
        internal static string loadingScene, activeScene;

        public static Scene GetSceneByName(string name) { return new Scene { name = name }; }

        /// <summary>
        /// Builds the scene's objects, then wakes them once all of them exist.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (string scene in loaded.ToArray())
                    UnloadSceneAsync(scene);
            loadingScene = sceneName;
            build();
            loadingScene = null;
            loaded.Add(sceneName);
            if (activeScene == null)
                activeScene = sceneName;
            foreach (GameObject gameObject in EngineLoop.objects.Where(o => o.scene.name == sceneName && o.transform.parent == null).ToArray())
                gameObject.Refresh();
        }

        /// <summary>
        /// Destroys the scene's objects.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName)
        {
            if (!loaded.Remove(sceneName))
                return;
            RenderSettings.skyboxes.Remove(sceneName);
            foreach (GameObject gameObject in EngineLoop.objects.Where(o => o.scene.name == sceneName && o.transform.parent == null).ToArray())
                Object.Destroy(gameObject);
            if (activeScene == sceneName)
                activeScene = loaded.FirstOrDefault();
        }

        public static void SetActiveScene(Scene scene)
        {
            if (scene.isLoaded)
                activeScene = scene.name;
        }
    }
}
