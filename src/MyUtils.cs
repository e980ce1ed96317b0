using System;
using System.Collections;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the menus and the gameplay scripts.
/// </summary>
public static class MyUtils
{
    public static void DisableObjects(GameObject[] objects)
    {
        foreach (GameObject obj in objects)
        {
            obj.SetActive(false);
        }
    }

    public static void EnableObjects(GameObject[] objects)
    {
        foreach (GameObject obj in objects)
        {
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// Reads "#RRGGBB" or "#RRGGBBAA".
    /// </summary>
    public static Color GetColorFromHexColor(string hexColor)
    {
        string hex = hexColor.TrimStart('#');
        Func<int, float> channel = i => int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;

        return new Color(channel(0), channel(1), channel(2), hex.Length >= 8 ? channel(3) : 1f);
    }

    /// <summary>
    /// Hides and shows the text every interval until stopAfterSeconds, then leaves it visible.
    /// </summary>
    public static IEnumerator BlinkText(TextMeshProUGUI text, float interval, float stopAfterSeconds)
    {
        return Blink(text, interval, stopAfterSeconds, text.color, text.color);
    }

    /// <summary>
    /// Blinks the text in the given colour, then leaves it white.
    /// </summary>
    public static IEnumerator BlinkText(TextMeshProUGUI text, float interval, float stopAfterSeconds, Color color)
    {
        return Blink(text, interval, stopAfterSeconds, color, Color.white);
    }

    private static IEnumerator Blink(TextMeshProUGUI text, float interval, float stopAfterSeconds, Color shown, Color end)
    {
        bool visible = false;

        for (float time = 0; time < stopAfterSeconds; time += interval)
        {
            text.color = visible ? shown : new Color(shown.r, shown.g, shown.b, 0f);
            visible = !visible;
            yield return new WaitForSecondsRealtime(interval);
        }

        text.color = end;
    }

    /// <summary>
    /// Fades the text in over the given seconds, or out when fadeOut is set.
    /// </summary>
    public static IEnumerator FadeTextToAlpha(float seconds, TextMeshProUGUI text, bool fadeOut)
    {
        float from = fadeOut ? 1f : 0f;
        float to = fadeOut ? 0f : 1f;

        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(from, to, time / seconds));
            yield return null;
        }

        text.color = new Color(text.color.r, text.color.g, text.color.b, to);
    }

    /// <summary>
    /// Loads the scene in the background while the loading slider shows its progress.
    /// </summary>
    public static IEnumerator LoadLevelAsync(int buildIndex, GameObject loadingSlider)
    {
        loadingSlider.SetActive(true);
        Slider slider = loadingSlider.GetComponent<Slider>();

        AsyncOperation operation = SceneManager.LoadSceneAsync(buildIndex);
        while (!operation.isDone)
        {
            // Async loading reports progress only up to 0.9 until activation, so dividing by 0.9
            // maps that to 0..1; 0.45 shows as 0.5.
            float progress = Mathf.Clamp01(operation.progress / .9f);
            Debug.Log("Loading progress:" + progress);
            slider.value = progress;
            yield return null;
        }
    }
}
