// Stand-in for the Unity player's main loop (a stand-in-only class, not a Unity name): runs frames, resets the world for tests, points the save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Simulation
    {
        public const float Step = 0.02f;

        // Exceptions thrown by game code that the engine called (life cycle, coroutines, messages); Unity logs and goes on.
        public static readonly List<Exception> Errors = new List<Exception>();

        static string dataPath;

        public static string DataPath
        {
            get
            {
                string path = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameSave");
                }
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        // One frame: Start for new scripts, Update, due Invokes, coroutines, end of frame, destroys, scene loads.
        public static void Frame()
        {
            Time.frameCount++;
            WWW.TickAll();
            foreach (MonoBehaviour mb in Scripts())
            {
                if (!mb.started && mb.Ready)
                {
                    mb.RunStart();
                }
            }
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.started && mb.Ready)
                {
                    Messages.Call(mb, "Update");
                }
            }
            Invoker.RunDue();
            Coroutine.RunAll(false);
            Coroutine.RunAll(true);
            UnityEngine.Object.RunDestroys();
            SceneManager.RunPending();
        }

        static List<MonoBehaviour> Scripts()
        {
            return GameObject.all.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray()).ToList();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Stand-in only: a tap of the mouse button at a screen point, seen by Input during the next frame.
        public static void Click(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.clickFrame = Time.frameCount + 1;
        }

        // Stand-in only: a key press (Escape is Android's back key), seen by Input during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.keyFrames[key] = Time.frameCount + 1;
        }

        // Ends the world as the player quitting does (OnDisable, OnDestroy), then forgets it: objects, scenes, coroutines,
        // invokes, downloads, caches, clock.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyTree();
                }
            }
            foreach (GameObject go in GameObject.all.ToArray())
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            GameObject.all.Clear();
            Coroutine.running.Clear();
            Invoker.list.Clear();
            UnityEngine.Object.pendingDestroys.Clear();
            WWW.pending.Clear();
            Resources.cache.Clear();
            PlayerPrefs.Forget();
            Caching.Forget();
            Application.Reset();
            Input.clickFrame = -1;
            Input.keyFrames.Clear();
            Debug.isDebugBuild = false;
            Input.mousePosition = Vector3.zero;
            Time.frameCount = 0;
            Errors.Clear();
            SceneManager.Reset("start");
        }
    }
}
