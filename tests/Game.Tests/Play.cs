using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Data;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one global world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host example's game on a save folder of its own and plays it as the host does.
/// </summary>
public class Play
{
    public readonly string DataPath;
    public readonly GameHost Host;

    public Play(string dataPath = null)
    {
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Host = new GameHost(TextWriter.Null);
        // A new start in the same process: SaveManager holds this start's config manager, as a new process would.
        typeof(SaveManager).GetField("_gameConfigManager", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Config);
    }

    public Play Restart() => new Play(DataPath);

    public void Do(params string[] commands) => Array.ForEach(commands, c => Host.Run(c));

    public string Log => File.ReadAllText(Path.Combine(DataPath, "Player.log"));

    public static GameConfigManager Config => GameConfigManager.instance;

    public static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>The shown object of that name, else null.</summary>
    public static GameObject Shown(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public static T Shown<T>(string name) => Shown(name).GetComponent<T>();

    public static string Text(string name) => Shown<TMPro.TextMeshProUGUI>(name).text;

    public static Color PlayerColor => Shown<Colorable>("Player").ActiveColor;

    /// <summary>The colours of the shown segments of a ring.</summary>
    public static Colorable[] Segments(int ring) =>
        Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith($"Ring{ring}_")).Select(o => o.GetComponent<Colorable>()).ToArray();

    /// <summary>A shown segment of the player's colour, or of another (one is made so if none is).</summary>
    public static string Segment(bool playerColour, int ring = 1)
    {
        Colorable segment = Segments(ring).FirstOrDefault(s => (s.ActiveColor == PlayerColor) == playerColour);
        if (segment == null)
        {
            segment = Segments(ring).Last();
            segment.ActiveColor = PlayerColor == Color.black ? Color.white : Color.black;
        }
        return segment.name;
    }

    /// <summary>From the menu: unlocks the level in the save, then picks it as a player does.</summary>
    public void StartLevel(LevelMode mode, int buildIndex, bool completed = false)
    {
        var level = new Level { BuildIndex = buildIndex, LevelMode = mode, UnlockedLevel = true, HasCompletedLevel = completed };
        Config.savedLevels.Data[level.GenerateKey()] = level;
        string prefix = mode == LevelMode.COLOR ? "Color" : mode == LevelMode.MONO ? "Mono" : "Time";
        Do("click Home", "click Play", $"click {prefix}Mode", $"click {prefix}_{buildIndex}", "wait 0.2");
    }
}
