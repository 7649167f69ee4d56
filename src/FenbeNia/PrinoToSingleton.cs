/*
 * Holds one shared T, created by the static initializer when the closed generic type is first
 * used; SetInstance replaces it for every later Instance read.
 */
using UnityEngine;

namespace FenbeNia
{
    [System.Serializable]
    public class PrinoToSingleton<T> where T : class, new()
    {
        private static T instance = new T();

        public PrinoToSingleton()
        {
            Debug.Log(this.GetType() + "(Class) instance created.");
        }

        //===============================================================================
        public static T Instance { get { return instance; } }
        public static void SetInstance(T newInstance) { instance = newInstance; }
    }
}
