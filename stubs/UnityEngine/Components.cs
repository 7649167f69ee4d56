// Stand-in for Unity's built-in components: Camera, colliders with a plain 2D raycast, renderers, Animator, AudioSource, and the Android Java bridge.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera[] Live => GameObject.all.Where(go => go.IsLive).SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled).ToArray();

        public static Camera main => Live.FirstOrDefault(c => c.tag == "MainCamera");
        public static Camera[] allCameras => Live;

        // One screen pixel is one world unit; the screen's centre is the camera's position.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            var origin = new Vector3(p.x + position.x - Screen.width / 2f, p.y + position.y - Screen.height / 2f, p.z);
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        // Hits the nearest enabled collider of a live object whose box, seen along the ray, holds the ray's x/y.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (Collider c in GameObject.all.Where(go => go.IsLive).SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToArray())
            {
                var box = c as BoxCollider;
                Vector3 at = c.transform.TransformPoint(box != null ? box.center : Vector3.zero);
                Vector3 half = Vector3.Scale(box != null ? box.size : Vector3.one, c.transform.lossyScale) / 2f;
                float d = Math.Abs(ray.direction.z) < 1e-6f ? 0f : (at.z - ray.origin.z) / ray.direction.z;
                Vector3 point = ray.GetPoint(d);
                if (d >= 0f && d <= maxDistance && (!hit || d < hitInfo.distance)
                    && Math.Abs(point.x - at.x) <= Math.Abs(half.x) && Math.Abs(point.y - at.y) <= Math.Abs(half.y))
                {
                    hit = true;
                    hitInfo = new RaycastHit { point = point, distance = d, collider = c };
                }
            }
            return hit;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material { name = "Default-Material (Instance)" }); }
            set { m_Material = value; }
        }

        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    // Every state lasts one second of simulated time, counted from Play or from when the Animator's object became active.
    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        float stateStart = Time.time;

        internal override void BecameLive()
        {
            stateStart = Time.time;
        }

        public void Play(string stateName)
        {
            stateStart = Time.time;
        }

        public void PlayInFixedTime(string stateName)
        {
            Play(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = StateLength, normalizedTime = (Time.time - stateStart) / StateLength };
        }
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public bool loop { get; set; }
    }

    // No Java runs here: the object only remembers which class it stands for.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }
    }
}
