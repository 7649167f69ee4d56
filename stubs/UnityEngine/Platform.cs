// Stand-in for Unity's device and app services: Application, Screen, QualitySettings, Time, Input and Debug on a simulated Android phone.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Japanese = 22,
        Korean = 23,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public enum RuntimePlatform
    {
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static string persistentDataPath => Simulation.DataPath;
        /// <summary>
        /// This is always Android, whatever machine runs the code, while Unity reports the platform
        /// it is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// This value is only stored, because frames always last Simulation.Step whatever is set,
        /// while Unity paces its frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        // The setters are stand-in only: tests pick the phone's language and network.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[Application] Opens in the browser: " + url);
        }

        public static void Quit()
        {
            // This only prints, and the program keeps running, unlike Unity, which closes the
            // player.
            Console.WriteLine("[Application] Quit.");
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is settable and fixed at 720 by 1280, while Unity's width and height are
        /// read-only and report the real screen.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    // Simulated clock: every frame lasts Simulation.Step seconds.
    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float time => (float)(frameCount * (double)Simulation.Step);
        public static float deltaTime => Simulation.Step;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        internal static int clickFrame = -1;
        internal static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can ever report a press here, unlike Unity, which reports the other
            // mouse buttons too.
            return button == 0 && Time.frameCount == clickFrame;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }
    }

    public static class Debug
    {
        // Stand-in setter: a store build by default.
        public static bool isDebugBuild { get; set; }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }
    }
}
