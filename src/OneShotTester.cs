/*
 * Spawns a copy of ParticleA where a left click's camera ray hits a collider, then destroys it one
 * second later.
 */
using UnityEngine;

[System.Serializable]
public class OneShotTester : MonoBehaviour {
    public GameObject ParticleA;

    public void Update() {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The raycast runs only on the frame the button goes down, and clicks with no collider
        // within 200 units spawn nothing.
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, 200f)) {
            GameObject particle = Object.Instantiate<GameObject>(ParticleA, hit.point, Quaternion.identity);
            Object.Destroy(particle, 1f);
        }
    }
    public void Main() {
    }
}
