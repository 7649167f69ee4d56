/*
 * Generic base that gives each MonoBehaviour subclass T one shared instance. Instance returns the
 * cached object if there is one; otherwise it finds one in the scene, and failing that it creates
 * a new GameObject named after the type. Once any T is destroyed or the application quits, the
 * quitting flag stays set and Instance returns null from then on.
 */
using UnityEngine;

namespace MelviRia
{
    /// <summary>
    /// 싱글톤 베이스 클래스
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// 어플리케이션 종료 플래그
        /// </summary>
        private static bool applicationIsQuitting = false;

        /// <summary>
        /// 해당 싱글톤
        /// </summary>
        private static T _instance = null;

        /// <summary>
        /// 인스턴스
        /// </summary>
        public static T Instance
        {
            get
            {
                if (applicationIsQuitting)
                    return null;

                if (null == _instance)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (null == _instance)
                    {

                        _instance = new GameObject().AddComponent<T>();
                        _instance.gameObject.name = (_instance.GetType()).Name;
                    }

                }

                return _instance;
            }
        }

        /// <summary>
        /// 등록된 인스턴스 확인
        /// </summary>
        public static bool HasInstance
        {
            // Checks only the cached field and never searches the scene or creates anything, so it
            // is false before the first Instance access.
            get { return IsDestroyed == false; }
        }

        /// <summary>
        /// 파괴 여부 확인
        /// </summary>
        public static bool IsDestroyed
        {
            get
            {
                if (null == _instance)
                    return true;

                return false;
            }
        }

        protected virtual void OnDestroy()
        {
            _instance = null;
            applicationIsQuitting = true;
        }

        protected virtual void OnApplicationQuit()
        {
            _instance = null;
            applicationIsQuitting = true;
        }
    }
}
