[global::System.Serializable]
public partial class OneShotTester : global::UnityEngine.MonoBehaviour {
    public OneShotTester() {
    }
    public void Update() {
        global::UnityEngine.RaycastHit hit;
        hit = default(global::UnityEngine.RaycastHit);
        global::UnityEngine.Ray ray = global::UnityEngine.Camera.main.ScreenPointToRay(global::UnityEngine.Input.mousePosition);
        // Short-circuit order means the physics raycast runs only on the frame the left button
        // goes down; hits beyond 200 units, or no hit, spawn nothing.
        if (global::UnityEngine.Input.GetMouseButtonDown(0) && global::UnityEngine.Physics.Raycast(ray, out hit, 200f)) {
            global::UnityEngine.GameObject particle = global::UnityEngine.Object.Instantiate<global::UnityEngine.GameObject>(ParticleA, hit.point, global::UnityEngine.Quaternion.identity);
            // Each copy is destroyed one second after spawning.
            global::UnityEngine.Object.Destroy(particle, 1f);
        }
    }
    public void Main() {
    }
}
