// Stand-in for Unity: scenes. Loading one reports progress over a few frames, then destroys every root
// object not kept by DontDestroyOnLoad. No scene has content: the game's start code creates it.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes hold only a name, and loading any name succeeds after four Tick calls, with progress
    /// rising 0.3 a tick to the 0.9 cap, while Unity rejects a scene not in the build.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        class Loading
        {
            public string name;
            public AsyncOperation operation;
            public int frames;
        }

        static readonly List<Loading> loads = new List<Loading>();
        static Scene active = new Scene { name = "" };

        public static Scene GetActiveScene() => active;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var load = new Loading { name = sceneName, operation = new AsyncOperation() };
            loads.Add(load);
            return load.operation;
        }

        static void Finish(string sceneName)
        {
            Engine.DestroySceneObjects();
            active = new Scene { name = sceneName };
        }

        internal static void Tick()
        {
            foreach (Loading load in loads.ToArray())
            {
                load.frames++;
                load.operation.progress = Mathf.Min(0.9f, load.frames * 0.3f);
                if (load.frames < 4 || !load.operation.allowSceneActivation) continue;
                loads.Remove(load);
                Finish(load.name);
                load.operation.Complete();
            }
        }

        internal static void ResetScenes()
        {
            loads.Clear();
            active = new Scene { name = "" };
        }
    }
}
