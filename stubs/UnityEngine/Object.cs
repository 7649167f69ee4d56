// Stand-in for Unity's Object: names, instance ids, "destroyed equals null", Instantiate, Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Copy(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Copy(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        static T Copy<T>(T original, Action<Transform> place) where T : Object
        {
            if (original is GameObject go)
            {
                return GameObject.Clone(go, place) as T;
            }
            if (original is Component c)
            {
                GameObject copy = GameObject.Clone(c.gameObject, place);
                return copy.components[c.gameObject.components.IndexOf(c)] as T;
            }
            // Any other kind of object is copied with MemberwiseClone, so lists, arrays and other
            // reference-typed fields stay shared with the original, unlike Unity, whose copy gets
            // data of its own.
            Object o = (Object)original.MemberwiseClone();
            o.id = ++nextId;
            o.name = original.name + "(Clone)";
            return (T)o;
        }

        // Unity destroys at the end of the frame (or after t seconds of simulated time).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                pendingDestroys.Add((obj, Time.time + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component c)
            {
                c.gameObject?.RemoveComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.rootScene = SceneManagement.SceneManager.dontDestroyScene;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindAll(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindAll(typeof(T)).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindAll(typeof(T)).Cast<T>().ToArray();
        }

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.IsLive)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();

        internal static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.due <= Time.time + 1e-5f).ToList();
            pendingDestroys.RemoveAll(due.Contains);
            foreach (var p in due)
            {
                DestroyImmediate(p.obj);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
