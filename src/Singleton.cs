/*
 * Lazily provides one component of type T. Instance returns the cached reference if there is one,
 * else finds an existing T in the scene, else adds T to a GameObject named after the type,
 * creating that object if none exists.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    protected Singleton() { }

    public static T Instance
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            if (Singleton<T>._instance == null)
            {
                Singleton<T>._instance = (T)FindObjectOfType(typeof(T));
                if (Singleton<T>._instance == null)
                {
                    string typeName = typeof(T).ToString();
                    GameObject go = GameObject.Find(typeName);
                    if (go == null)
                    {
                        go = new GameObject();
                        go.name = typeName;
                    }
                    Singleton<T>._instance = go.AddComponent<T>();
                }
            }
            return Singleton<T>._instance;
        }
    }

	public virtual void OnApplicationQuit() {
		Singleton<T>._instance = null;
	}
	
	
	/// <summary>
	/// A null name leaves the parent unchanged; otherwise the object is placed under the GameObject
	/// with that name, which is created if no such object exists.
	/// </summary>
	protected void SetParent(string parentGOName) {
		if( parentGOName != null ) {
			GameObject parentGO = GameObject.Find(parentGOName);
			if( parentGO == null ) {
				parentGO = new GameObject();
				parentGO.name = parentGOName;
			}
			this.transform.parent = parentGO.transform;
		}
	}
}
