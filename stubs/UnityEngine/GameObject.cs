// Stand-in for Unity's GameObject: name, tag, layer, active state, components, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal Scene rootScene;
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            rootScene = asset ? default(Scene) : SceneManager.GetActiveScene();
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }
        /// <summary>
        /// This stub accepts any string as a tag. Unity throws an exception when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub stores any int as the layer. Unity accepts only layers 0 to 31 and reports an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => transform.root.gameObject.rootScene;

        // Live: in a scene, active and not destroyed; only live objects get life-cycle calls and are found.
        internal bool IsLive => !destroyed && activeInHierarchy && !transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool was = IsLive;
            active = value;
            if (IsLive != was)
            {
                Propagate(!was);
            }
        }

        // Tells every object of the subtree that is active by itself that it became live or not.
        internal void Propagate(bool live)
        {
            foreach (Component c in components.ToArray())
            {
                if (live)
                {
                    c.BecameLive();
                }
                else
                {
                    c.BecameDead();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    child.gameObject.Propagate(live);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (IsLive)
            {
                c.BecameLive();
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'.");
                return;
            }
            if (IsLive)
            {
                c.BecameDead();
            }
            c.Destroyed();
            components.Remove(c);
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            if (IsLive)
            {
                Propagate(false);
            }
            MarkDestroyed();
            transform.parent?.children.Remove(transform);
        }

        void MarkDestroyed()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.MarkDestroyed();
            }
            foreach (Component c in components.ToArray())
            {
                c.Destroyed();
            }
            destroyed = true;
            all.Remove(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Split('/').Where(p => p.Length > 0).ToArray();
            return all.FirstOrDefault(go => go.IsLive && go.Matches(parts, rooted));
        }

        bool Matches(string[] parts, bool rooted)
        {
            Transform t = transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !rooted || t == null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(go => go.IsLive && go.tag == tag).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!Messages.Send(this, methodName, value))
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Copies a tree as Unity's Instantiate does: fields that Unity serializes are copied, and
        // references into the copied tree point at the copies.
        internal static GameObject Clone(GameObject original, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    Component.CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.name = original.name + "(Clone)";
            copy.rootScene = SceneManager.GetActiveScene();
            copy.isAsset = false;
            place?.Invoke(copy.transform);
            if (copy.IsLive)
            {
                copy.Propagate(true);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name, true) { tag = from.tag, layer = from.layer, active = from.active };
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.CopyLocal(from.transform);
            if (parent != null)
            {
                to.isAsset = false;
                to.transform.parentTransform = parent;
                parent.children.Add(to.transform);
            }
            foreach (Component c in from.components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = to;
                    to.components.Add(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in from.transform.children)
            {
                CopyTree(child.gameObject, to.transform, map);
            }
            return to;
        }
    }
}
