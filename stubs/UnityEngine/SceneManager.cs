// Stand-in for Unity's SceneManager: keeps the loaded scenes by name; a scene loads empty at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;

        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        internal static readonly Scene dontDestroyScene = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };
        static readonly List<Action> pending = new List<Action>();
        static readonly Dictionary<string, int> buildIndices = new Dictionary<string, int>();
        static Scene active;
        static int nextHandle;

        static SceneManager()
        {
            Reset("start");
        }

        public static int sceneCount => loaded.Count;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static Scene GetSceneAt(int index)
        {
            return loaded[index];
        }

        /// <summary>
        /// Any scene name loads here and is given the next build index, while Unity logs an error
        /// for a scene that is not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    DestroyRoots(s => s != dontDestroyScene);
                    loaded.Clear();
                }
                Scene scene = Create(sceneName);
                if (mode == LoadSceneMode.Single)
                {
                    active = scene;
                }
            });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add(() =>
            {
                Scene scene = loaded.LastOrDefault(s => s.name == sceneName);
                // A name that is not loaded, or the last remaining scene, is skipped without any
                // message, and the operation still finishes, while Unity logs an error when asked
                // to unload the last loaded scene.
                if (scene.name != null && loaded.Count > 1)
                {
                    DestroyRoots(s => s == scene);
                    loaded.Remove(scene);
                    if (active == scene)
                    {
                        active = loaded[0];
                    }
                }
                op.isDone = true;
            });
            return op;
        }

        static void DestroyRoots(Func<Scene, bool> which)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null && !go.isAsset && which(go.rootScene))
                {
                    Object.DestroyImmediate(go);
                }
            }
        }

        // A scene's build index is the order in which its name was first loaded; the first scene is 0.
        static Scene Create(string sceneName)
        {
            if (!buildIndices.TryGetValue(sceneName, out int index))
            {
                index = buildIndices[sceneName] = buildIndices.Count;
            }
            var scene = new Scene { handle = ++nextHandle, name = sceneName, buildIndex = index };
            loaded.Add(scene);
            return scene;
        }

        internal static void RunPending()
        {
            while (pending.Count > 0)
            {
                Action a = pending[0];
                pending.RemoveAt(0);
                a();
            }
        }

        internal static void Reset(string firstScene)
        {
            pending.Clear();
            loaded.Clear();
            buildIndices.Clear();
            active = Create(firstScene);
        }
    }
}
