// Stand-in for Unity's Component and Behaviour: the link to the GameObject, enabled state, field copying for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set
            {
                if (gameObject != null)
                {
                    gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        internal virtual void BecameLive()
        {
        }

        internal virtual void BecameDead()
        {
        }

        internal virtual void Destroyed()
        {
            destroyed = true;
        }

        static readonly object Skip = new object();

        // Copies what Unity serializes: public or [SerializeField] fields of plain values, engine
        // objects (remapped into the copy), arrays, lists and [Serializable] classes.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = to.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        object v = CopyValue(f.GetValue(from), f.FieldType, map, depth);
                        if (v != Skip)
                        {
                            f.SetValue(to, v);
                        }
                    }
                }
            }
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            // Every value-typed field is copied, even a struct without [Serializable] that Unity
            // would leave out of the copy.
            if (v == null || v is string || type.IsValueType)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (v is Array a && type.IsArray)
            {
                Array n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(Element(a.GetValue(i), type.GetElementType(), map, depth), i);
                }
                return n;
            }
            if (v is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(type);
                foreach (object e in list)
                {
                    n.Add(Element(e, type.GetGenericArguments()[0], map, depth));
                }
                return n;
            }
            if (depth < 10 && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && !(type.Namespace ?? "").StartsWith("System"))
            {
                Type vt = v.GetType();
                object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Skip;
        }

        static object Element(object e, Type type, Dictionary<Object, Object> map, int depth)
        {
            object v = CopyValue(e, type, map, depth + 1);
            // An element that cannot be copied goes into the new list as the same object, while
            // Unity skips a list of such elements, so its copy keeps the field's own starting
            // value.
            return v == Skip ? e : v;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    EnabledChanged();
                }
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }
}
