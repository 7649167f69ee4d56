using UnityEngine;

namespace FenbeNia
{
    /// <summary>
    /// Framework log with the studio prefix; the code names the part of the framework that wrote the
    /// line.
    /// </summary>
    public static class PrinoToDebug
    {
        public enum ScriptCode
        {
            SINGLETON_CHECK,
            UI_FRAMEWORK,
        }

        public static void Log(ScriptCode code, string log)
        {
            Debug.Log("[ PrinoTo F/W Log ] (" + code + ") " + log);
        }
    }
}
