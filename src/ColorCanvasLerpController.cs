/*
 * Keeps fading an Image's colour toward random RGB targets, which Random.value draws from 0 to 1,
 * and keeps its alpha. A new cycle starts on every OnEnable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ColorCanvasLerpController : MonoBehaviour
{
    private Image rend;
    public Color bgColor;
    public bool blooping = true;
    public float maxTimeToLerp = 3;

    public void Awake()
    {
        rend = GetComponent<Image>();
    }

    public void OnEnable()
    {
        StartCoroutine(BGColorSwifter());
    }

    IEnumerator BGColorSwifter()
    {
        while (blooping)
        {
            bgColor.r = Random.value;
            bgColor.g = Random.value;
            bgColor.b = Random.value;
            bgColor.a = rend.color.a;

            float t = 0f;
            Color currentColor = rend.color;

            while (t < maxTimeToLerp)
            {
                // Color.Lerp clamps its factor. With maxTimeToLerp 3, the colour arrives after one
                // second and holds for the remaining two.
                rend.color = Color.Lerp(currentColor, bgColor, t);
                yield return null;
                // Unscaled time keeps this running while Time.timeScale is 0.
                t += Time.unscaledDeltaTime;
            }
        }
    }
}
