// The host's part, as Unity would play it: it starts the engine stand-in with the scenes, runs
// frames of 1/60 s on the simulated clock and turns the player's commands into presses, slides,
// drags and contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost
{
    const double FrameTime = 1.0 / 60;
    readonly TextWriter output;

    public bool Running { get; private set; } = true;

    public GameHost(TextWriter output)
    {
        this.output = output;
        Application.quitting += () => Running = false;
        Engine.Start(Scenes.BuildSettings);
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command line; false once the game has ended.</summary>
    public bool Run(string line)
    {
        // Text after the first # is dropped, and repeated spaces yield no empty words, so "slide
        // MusicSlider 0.5 # half" gives three words.
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // This is the number of words each command needs, its name included: slide needs 3; click,
        // hit, drag and wait need 2; show, quit and unknown words need 1; a blank line needs 0. So
        // "slide MusicSlider" prints the usage.
        int needed = words.Length == 0 ? 0 : words[0] switch { "click" or "hit" or "drag" or "wait" => 2, "slide" => 3, _ => 1 };
        if (words.Length < needed)
        {
            output.WriteLine("usage: click NAME | slide NAME VALUE | drag DX | hit NAME | wait SECONDS | show | quit");
            return Running;
        }
        // FirstOrDefault gives null only for a blank or comment-only line, and that case does
        // nothing.
        switch (words.FirstOrDefault())
        {
            case null: break;
            case "click": Act(() => Click(words[1])); break;
            case "slide": Act(() => Found<Slider>(words[1], s => s.value = Number(words[2]))); break;
            // Drag is not wrapped in Act, because Drag runs its own frame and ends the drag after
            // that frame.
            case "drag": Drag(Number(words[1])); break;
            case "hit": Act(() => Hit(words[1])); break;
            case "wait": Wait(Number(words[1])); break;
            case "show": Show(); break;
            // Clearing Running makes Run return false, which ends the read loop in Program.
            case "quit": Running = false; break;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
        return Running;
    }

    /// <summary>
    /// The invariant culture makes the decimal point always a dot. Text that is not a number throws
    /// FormatException, which Run does not catch.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    void Act(Action action) => Engine.Frame(FrameTime, action);

    public void Wait(double seconds)
    {
        // The seconds are rounded to whole frames, so wait 0.5 runs 30 frames and wait 0.005 runs
        // none. Running is checked before each frame, so a quit during the wait stops it. A
        // negative time runs no frame.
        for (int i = 0; i < Math.Round(seconds / FrameTime) && Running; i++) Engine.Frame(FrameTime);
    }

    void Found<T>(string name, Action<T> action)
    {
        // Inactive objects are skipped. Among several active objects with that name, the first in
        // Engine.Objects that carries a T wins.
        T component = Engine.Objects.Where(o => o.activeInHierarchy && o.name == name)
            .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        if (component == null) output.WriteLine($"no active {typeof(T).Name} named {name}");
        else action(component);
    }

    void Click(string name) => Found<Button>(name, button =>
    {
        // The button is selected before its handler runs, so code that reads EventSystem.current
        // finds it as the current selection.
        EventSystem.current.SetSelectedGameObject(button.gameObject);
        // Buttons built without a binding have a null onClick, and clicking them does nothing.
        button.onClick?.Invoke();
    });

    void Drag(float dx)
    {
        // The first active snapping strip is dragged. The menu's mode buttons keep at most one
        // level screen active, so there is no choice to make.
        ScrollRectSnap strip = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<ScrollRectSnap>()).FirstOrDefault(s => s != null);
        if (strip == null)
        {
            output.WriteLine("no level pages are shown");
            return;
        }
        // The drag starts and the strip moves by dx within one frame, with y unchanged. Pages are
        // 600 apart, so drag -600 moves the strip by one page width.
        Engine.Frame(FrameTime, () =>
        {
            strip.StartDrag();
            strip.panel.anchoredPosition = new Vector2(strip.panel.anchoredPosition.x + dx, strip.panel.anchoredPosition.y);
        });
        // The drag ends after that frame has run, outside it.
        strip.StopDrag();
    }

    /// <summary>A contact happens only between active objects while the physics runs.</summary>
    void Hit(string name) => Found<Collider2D>(name, collider =>
    {
        GameObject player = GameObject.FindGameObjectWithTag(Tags.PLAYER_CONTROLLER);
        if (player == null || Time.timeScale == 0) output.WriteLine("no contact: the player is out of play or the game is paused");
        else player.SendMessage("OnTriggerEnter2D", collider);
    });

    void Show()
    {
        // Time scale 0 here is the same value that Hit treats as paused.
        output.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}, time scale {Time.timeScale}");
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var parts = new List<string>();
            // Each known component adds one part. Spacing, sprite name, camera offset and scale
            // appear only when they differ from the default.
            if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
                parts.Add($"\"{text.text}\" {text.color}" + (text.characterSpacing != 0 ? $", spacing {text.characterSpacing:0.0}" : ""));
            if (o.GetComponent<Image>() is Image image) parts.Add($"image {image.color}" + (image.sprite != null ? " " + image.sprite.name : ""));
            if (o.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) parts.Add($"sprite {sprite.color}");
            if (o.GetComponent<MeshRenderer>() is MeshRenderer mesh) parts.Add($"mesh {mesh.material.color}");
            if (o.GetComponent<Camera>() is Camera camera)
                parts.Add($"background {camera.backgroundColor}" + (!o.transform.localPosition.Equals(Vector3.zero)
                    ? $", at ({o.transform.localPosition.x:0.00}, {o.transform.localPosition.y:0.00})" : ""));
            if (o.GetComponent<Slider>() is Slider slider) parts.Add($"slider {slider.value:0.00}");
            if (o.GetComponent<Button>() != null) parts.Add("button");
            if (Engine.labels.TryGetValue(o, out string label)) parts.Add($"label \"{label}\"");
            // One part is listed per source that has a clip and is playing.
            foreach (AudioSource source in o.GetComponents<AudioSource>().Where(s => s.clip != null && s.isPlaying))
                parts.Add($"playing {source.clip.name} volume {source.volume:0.00}");
            if (o.transform.localScale.x != 1) parts.Add($"scale {o.transform.localScale.x:0.00}");
            // Objects with nothing to report are left out.
            if (parts.Count > 0) output.WriteLine($"  {o.name}: {string.Join(", ", parts)}");
        }
    }
}
