using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes this object's local position for a moment, then puts it back and removes itself, so the
/// next shake can add a new one.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float shakeTime = 0.5f;
    public float shakeAmount = 10f;

    public void PlayCameraShake()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        Vector3 origin = transform.localPosition;
        float start = Time.time;
        while (Time.time - start < shakeTime)
        {
            // The swing shrinks to nothing by the end.
            float amount = shakeAmount * (1f - (Time.time - start) / shakeTime);
            transform.localPosition = origin + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
            yield return null;
        }
        transform.localPosition = origin;
        Destroy(this);
    }
}
