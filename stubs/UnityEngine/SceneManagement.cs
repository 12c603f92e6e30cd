// Stands in for UnityEngine.SceneManagement: scenes in build order, loaded at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            int index = Engine.activeScene;
            return new Scene { name = index >= 0 ? Engine.scenes[index].Key : string.Empty, buildIndex = index };
        }

        public static void LoadScene(string sceneName)
        {
            int index = Engine.scenes.FindIndex(s => s.Key == sceneName);
            // A scene outside the build throws here, by name or by index, where Unity logs an
            // error instead.
            if (index < 0)
            {
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            }
            Engine.pendingLoad = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count)
            {
                throw new ArgumentException("Scene " + sceneBuildIndex + " is not in the build");
            }
            Engine.pendingLoad = sceneBuildIndex;
        }
    }
}
