/*
 * Gives a MonoBehaviour type a lazily found scene instance: Instance searches the scene with
 * FindObjectOfType on first access and caches the result, and Awake destroys the GameObject of any
 * other component of that type. The derived variant keeps its own cache and creates a new
 * GameObject when the search finds nothing.
 */
using UnityEngine;

namespace FenbeNia
{
	public class PrinoToSingletonGameObject<T> : MonoBehaviour where T:MonoBehaviour
	{
		private static T instance;
		public static T Instance {
			get {
				// Unity's overloaded equality reports a destroyed component as null, so a
				// destroyed cached instance also causes a fresh search.
				if (instance == null) {
					instance = FindObjectOfType (typeof(T)) as T;
					if (instance != null) {
						Debug.Log ("[ PrinoTo F/W Log ] " + typeof(T) + "(Component) instance found.");
					}
					else {
						Debug.LogError ("[ PrinoTo F/W Log ] " + typeof(T) + "(Component) instance not found.");
					}
				}
				return instance;
			}
		}

		protected virtual void Awake ()
		{
			// Reading Instance here may cache this very object if the search finds it first; if a
			// different object is already cached, this one is a duplicate and its whole GameObject
			// is destroyed at once.
			if ((Instance != null) && (instance != this)) {
				Debug.LogWarning ("[ PrinoTo F/W Log ] " + 
                                                            this.name + "(" + GetInstanceID() + ") Destroyed by " + typeof(T));
				DestroyImmediate (this.gameObject);
			}
		}
	}

    public class PrinoToSingletonNewGameObject<T> : PrinoToSingletonGameObject<T> where T : PrinoToSingletonGameObject<T>
    {
        /// <summary>
        /// This static cache hides the base one, and the base Awake still reads the base Instance,
        /// not this property.
        /// </summary>
        private static T instance;
        public static new T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;
                    if (instance != null)
                    {
                        PrinoToDebug.Log(PrinoToDebug.ScriptCode.SINGLETON_CHECK, "[ PrinoTo] " + instance.name + "(GameObject) instance found.");
                    }
                    else
                    {
                        // With no existing component, a GameObject named after T is created and
                        // the component added, so the getter returns a new instance instead of
                        // null.
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                        PrinoToDebug.Log(PrinoToDebug.ScriptCode.SINGLETON_CHECK, "[ PrinoTo] " + instance.name + "(GameObject) instance created & Added." );
                    }
                }

                return instance;
            }
        }
    }
}
