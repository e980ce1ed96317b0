/*
 * Shakes the object it sits on by moving its local position to a new random spot every frame for a
 * set time, then puts it back. Shake is a coroutine that the caller has to start. It counts
 * unscaled time, so it still ends while Time.timeScale is 0.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraShakeController : MonoBehaviour
{

    [SerializeField]
    private float magnitude;

    [SerializeField]
    private float duration;

    public IEnumerator Shake(float duration, float magnitude)
    {
        Vector3 originalPosition = transform.localPosition;

        float elapsed = 0f;
        while (elapsed < duration)
        {
            var x = UnityEngine.Random.Range(-1f, 1f) * magnitude;
            var y = UnityEngine.Random.Range(-1f, 1f) * magnitude;

            // Offsets are drawn around the parent's origin, not the starting x and y; each lies
            // within plus or minus magnitude, and z keeps its value.
            transform.localPosition = new Vector3(x, y, originalPosition.z);

            elapsed += Time.unscaledDeltaTime;

            yield return null;
        }

        transform.localPosition = originalPosition;
    }
}
