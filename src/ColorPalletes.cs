/*
 * Loads colour palettes from a JSON file in StreamingAssets the first time they are requested,
 * then caches the parsed object. A setter can replace the cache, and after that no file read
 * happens.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.IO;
using System;
using System.Collections.Generic;

public class ColorPalletes
{
    const string colorPalletesFileName = "color_palletes.json";
    private ColorPalletsJson colorPalletes;

    public ColorPalletes() { }

    public ColorPalletsJson GetColorPalletes()
    {
        // A null cache triggers the read, so the file is read only on the first call, unless
        // parsing returned null.
        if (colorPalletes == null)
        {
            this.DeserializeColorPalletes();
        }

        return colorPalletes;
    }

    public void SetColorPalletes(ColorPalletsJson value)
    {
        this.colorPalletes = value;
    }

    private void DeserializeColorPalletes()
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, ColorPalletes.colorPalletesFileName);
        string dataAsJson = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the folder sits inside the packaged app, so it is read as a web request
            // and polled until done.
            WWW reader = new WWW(filePath);

            while (!reader.isDone) { }

            dataAsJson = reader.text;
        }

        // Elsewhere StreamingAssets is a plain folder.
        else
        {
            dataAsJson = File.ReadAllText(filePath);
        }

        this.colorPalletes = JsonConvert.DeserializeObject<ColorPalletsJson>(dataAsJson);
    }
}

[Serializable]
public class ColorPalletsJson
{
    /// <summary>
    /// Each inner list holds one palette's strings.
    /// </summary>
    public IList<IList<string>> pallets { get; set; }

}
