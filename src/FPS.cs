/*
 * Draws a frame-time and FPS label in the top-left corner, based on a smoothed unscaled frame
 * time.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    float deltaTime = 0.0f;


    void Update()
    {
        // Exponential moving average: each frame moves 10% of the way toward the latest frame
        // time.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Integer arithmetic gives 2% of screen height. For example, 1080 becomes 21 pixels, and
        // 0.0166 s prints as "16.6 ms (60 fps)".
        style.fontSize = h * 2 / 100;
        style.normal.textColor = Color.white;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
