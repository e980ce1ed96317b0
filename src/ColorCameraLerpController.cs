/*
 * Keeps fading the camera's background colour toward new random colours while lepring is true.
 * Each red, green and blue target is drawn from that channel's two-element range, and the current
 * alpha is kept.
 */
using System.Collections;
using UnityEngine;

public class ColorCameraLerpController : MonoBehaviour
{
    public Color bgColor;
    public new Camera camera;
    public bool lepring = true;
    public float maxTimeToLerp = 3;
    public float[] redRange = new float[2];
    public float[] greenRange = new float[2];
    public float[] blueRange = new float[2];

    public void Start()
    {
        camera = transform.GetComponent<Camera>();
        StartCoroutine(BGColorSwifter());
    }


    IEnumerator BGColorSwifter()
    {
        // lepring is checked only between fades, so clearing it lets the current fade finish.
        while (lepring)
        {
            bgColor.r = Random.Range(redRange[0], redRange[1]);
            bgColor.g = Random.Range(greenRange[0], greenRange[1]);
            bgColor.b = Random.Range(blueRange[0], blueRange[1]);
            bgColor.a = camera.backgroundColor.a;

            float t = 0f;
            Color currentColor = camera.backgroundColor;

            while (t < maxTimeToLerp)
            {
                // The colour arrives over maxTimeToLerp seconds.
                camera.backgroundColor = Color.Lerp(currentColor, bgColor, t / maxTimeToLerp);
                yield return null;
                // t grows after the yield, so the first frame of each fade applies factor 0.
                // Scaled time is used, so a timeScale of 0 freezes the fade.
                t += Time.deltaTime;
            }
        }
    }
}
