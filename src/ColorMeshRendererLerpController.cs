/*
 * Keeps fading a MeshRenderer's material colour toward random targets drawn from per-channel
 * two-element ranges, keeping alpha. The cycle runs while lerping is true.
 */
using System.Collections;
using UnityEngine;

public class ColorMeshRendererLerpController : MonoBehaviour
{
    private MeshRenderer rend;
    public Color bgColor;
    public bool lerping = true;
    public float maxTimeToLerp = 3;
    public float[] redRange = new float[2];
    public float[] greenRange = new float[2];
    public float[] blueRange = new float[2];

    public void Start()
    {
        rend = GetComponent<MeshRenderer>();
        StartCoroutine(BGColorSwifter());
    }

    IEnumerator BGColorSwifter()
    {
        while (lerping)
        {
            bgColor.r = Random.Range(redRange[0], redRange[1]);
            bgColor.g = Random.Range(greenRange[0], greenRange[1]);
            bgColor.b = Random.Range(blueRange[0], blueRange[1]);
            // Reading rend.material gives this renderer its own material instance, so other
            // objects sharing the material are not recoloured.
            bgColor.a = rend.material.color.a;

            float t = 0f;
            Color currentColor = rend.material.color;

            while (t < maxTimeToLerp)
            {
                // Color.Lerp clamps t, so the target is reached after one second and held until t
                // reaches maxTimeToLerp.
                rend.material.color = Color.Lerp(currentColor, bgColor, t);
                yield return null;
                t += Time.deltaTime;
            }
        }
    }
}
