// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): scene loading through host-registered builders, Resources.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Engine.LoadResource(path, typeof(T)); }

        public static Object Load(string path) { return Engine.LoadResource(path, null); }

    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }

        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.s_ActiveScene; }

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, -1); }

        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(null, sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName, -1); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestScene(null, sceneBuildIndex); }
    }
}
