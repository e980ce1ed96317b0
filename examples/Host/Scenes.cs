// The scenes of the build settings, built in code as Unity would load them from the scene files:
// objects, their components and the values set on them, and what each button is bound to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Data;
using Assets.Scripts.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The menu, then three levels; level 2 changes colours by time, level 3 has a negative player speed.</summary>
    public static readonly Action[] BuildSettings = { Menu, () => Level(1, 1, false), () => Level(2, 1, true), () => Level(3, -1, false) };

    /// <summary>
    /// The scale rises from 0, overshoots to 1.1 at 70% of the time, then settles at 1. Used with
    /// startScale zero in Animate, objects pop in past full size.
    /// </summary>
    static readonly AnimationCurve PopIn = new AnimationCurve(new Keyframe(0, 0), new Keyframe(.7f, 1.1f), new Keyframe(1, 1));

    static void Menu()
    {
        // GameConfigManager comes first. Its Awake loads the saved levels, and when the menu is
        // loaded again, the new copy destroys itself because an instance already exists.
        Make<GameConfigManager>("GameConfigManager");
        // The audio controllers carry tags, so other scripts can look them up by tag. Each clip
        // length is given in seconds.
        Make<AudioEffectsController>("AudioEffects", Tags.AUDIO_EFFECTS_CONTROLLER).audioClips = new[] { Clip("OptionClick", .2f) };
        Make<AudioMusicController>("AudioMusic", Tags.AUDIO_MUSIC_CONTROLLER).audioClips = new[] { Clip("Track1", 3), Clip("Track2", 4), Clip("Track3", 2) };
        Make<ColorCanvasLerpController>("Background", null, null, typeof(Image));
        GameObject title = Text("Title", "STRIKE THE RINGS");
        // The title starts with its words squeezed together, at spacing -10.
        title.AddComponent<TextMeshProWordSpaceController>().startingSpacing = -10;
        // start: true makes the title pop in when the scene starts, not when it is enabled.
        Animate(title, start: true);
        Make<FPS>("FPS");

        // The holder is inactive, so the templates under it never show. Child order matters:
        // LevelButton is child 0 and PanelIndicator child 1, which LevelScreen reads by index.
        GameObject prefabs = Inactive("Prefabs");
        // With an empty number, the template's name is just "LevelButton", and its build index is
        // 0.
        GameObject levelButton = LevelButton("LevelButton", "", 0, LevelMode.COLOR, prefabs.transform);
        Text("PanelIndicator", "", prefabs.transform);

        // MainMenu, LevelManager and OptionsMenu all live on one object named Menu.
        MainMenu mainMenu = Make<MainMenu>("Menu");
        LevelManager levelManager = mainMenu.gameObject.AddComponent<LevelManager>();
        OptionsMenu options = mainMenu.gameObject.AddComponent<OptionsMenu>();
        Transform menu = mainMenu.transform;

        // Both panels start hidden. The Play and Options buttons activate them.
        GameObject modes = Inactive("Modes", menu);
        GameObject optionsPanel = Inactive("OptionsPanel", menu);
        // Both volume sliders start at full, and each change calls its OptionsMenu setter.
        options.musicSlider = Slider("MusicSlider", 1, optionsPanel.transform, options.SetMusicVolume).GetComponent<Slider>();
        options.effectsSlider = Slider("EffectsSlider", 1, optionsPanel.transform, options.SetEffectsVolume).GetComponent<Slider>();
        Button("Play", menu, () => { mainMenu.PlayButtonSound(); modes.SetActive(true); });
        Button("Options", menu, () => { mainMenu.PlayButtonSound(); optionsPanel.SetActive(true); });
        Button("Home", menu, () => mainMenu.LoadScene(0));
        Button("Quit", menu, mainMenu.QuitGame);

        // The template's null binding is replaced, so buttons made from it by LevelPageGenerator
        // also load a level.
        levelButton.GetComponent<Button>().onClick = levelManager.LoadLevel;
        levelManager.loadingSlider = Slider("LoadingSlider", 0, menu, null);
        // The loading slider starts hidden. MyUtils.LoadLevelAsync activates the slider it is
        // given.
        levelManager.loadingSlider.SetActive(false);
        levelManager.colorLevelSprite = new Sprite { name = "ColorLevel" };
        levelManager.colorTimeLevelSprite = new Sprite { name = "TimeLevel" };
        // The order Color, Mono, Time must match setMode and modeButtons, because the mode buttons
        // index all three lists with the same i.
        levelManager.LevelPanelsWrappers = new List<GameObject>
        {
            LevelScreen("Color", LevelMode.COLOR, menu, levelManager, prefabs),
            LevelScreen("Mono", LevelMode.MONO, menu, levelManager, prefabs),
            LevelScreen("Time", LevelMode.COLOR_TIME, menu, levelManager, prefabs)
        };
        Action[] setMode = { levelManager.SetActiveLevelModeToColor, levelManager.SetActiveLevelModeToMono, levelManager.SetActiveLevelModeToTime };
        string[] modeButtons = { "ColorMode", "MonoMode", "TimeMode" };
        for (int i = 0; i < 3; i++)
        {
            // This copy of i gives each lambda its own mode. Capturing i itself would leave 3 in
            // every lambda and index past the lists.
            int mode = i;
            Button(modeButtons[i], modes.transform, () =>
            {
                setMode[mode]();
                // Only the chosen screen stays active and the other two are hidden, so only one
                // strip can be dragged.
                levelManager.LevelPanelsWrappers.ForEach(screen => screen.SetActive(screen == levelManager.LevelPanelsWrappers[mode]));
            });
        }

        Make<LevelPageGenerator>("LevelPages").ButtonPrefab = levelButton;
    }

    /// <summary>A strip of two pages of ten level buttons, named like Color_1, and its snapping.</summary>
    static GameObject LevelScreen(string prefix, LevelMode mode, Transform menu, LevelManager levelManager, GameObject prefabs)
    {
        // The screen starts hidden until its mode button is pressed.
        GameObject screen = Inactive(prefix + "Levels", menu);
        ScrollRectSnap snap = screen.AddComponent<ScrollRectSnap>();
        snap.center = Make<RectTransform>("Center", null, screen.transform);
        // The strip is 600 by 400, one page wide, and holds the pages that the drag moves.
        snap.panel = Make<RectTransform>("Strip", null, screen.transform);
        snap.panel.sizeDelta = new Vector2(600, 400);
        // Index 1 is the PanelIndicator text, because Menu creates LevelButton before it under
        // Prefabs. Swapping those two calls would hand a button to the indicator slot.
        snap.panelIndicatorPrefab = prefabs.transform.GetChild(1).gameObject;
        snap.panels = new RectTransform[2];
        for (int page = 0; page < 2; page++)
        {
            snap.panels[page] = Make<RectTransform>("Page" + (page + 1), null, snap.panel);
            // Page 1 sits at x 0 and page 2 at x 600, one strip width to its right.
            snap.panels[page].anchoredPosition = new Vector2(600 * page, 0);
            // Page 0 gets levels 1 to 10 and page 1 gets 11 to 20.
            for (int level = page * 10 + 1; level <= page * 10 + 10; level++)
            {
                // The name joins prefix, underscore and number, such as "Color_12", and the
                // button's BuildIndex is that level number.
                LevelButton(prefix + "_", level.ToString(), level, mode, snap.panels[page]).GetComponent<Button>().onClick = levelManager.LoadLevel;
            }
        }
        return screen;
    }

    static GameObject LevelButton(string prefix, string number, int buildIndex, LevelMode mode, Transform parent)
    {
        GameObject button = Button(prefix + number, parent, null);
        // The button and its number are both grey, 0.5 on each channel.
        button.GetComponent<Image>().color = new Color(.5f, .5f, .5f);
        LevelEntity level = button.AddComponent<LevelEntity>();
        level.BuildIndex = buildIndex;
        level.LevelMode = mode;
        Text("Number", number, button.transform).GetComponent<TextMeshProUGUI>().color = new Color(.5f, .5f, .5f);
        return button;
    }

    static void Level(int buildIndex, int playerSpeed, bool changeColorByTime)
    {
        // CameraShakeController sits on the camera so the player's collisions can shake it from
        // there.
        GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraShakeController));
        camera.GetComponent<Camera>().backgroundColor = new Color(.1f, .1f, .2f);
        // Each colour channel of the camera lerps within 0.1 to 0.3, and the floor's within 0.2 to
        // 0.5.
        Ranges(camera.AddComponent<ColorCameraLerpController>(), .1f, .3f);
        Ranges(Make<ColorMeshRendererLerpController>("Floor", null, null, typeof(MeshRenderer)), .2f, .5f);

        // The player tag is what GameHost.Hit searches for. Colorable holds the colour compared on
        // each strike.
        GameObject player = new GameObject("Player", typeof(Colorable)) { tag = Tags.PLAYER_CONTROLLER };
        Make<SpriteRenderer>("PlayerSprite", null, player.transform);
        PlayerCollisionController collisions = player.AddComponent<PlayerCollisionController>();
        // The speed goes to SetScoreForCollision with every score. Level 3 passes -1.
        collisions.speed = playerSpeed;
        collisions.cameraShake = camera.GetComponent<CameraShakeController>();

        for (int ring = 1; ring <= 2; ring++)
        {
            // Ring n scores 5 times n, so 5 and 10. Each ring pops in when it is enabled, not on
            // start.
            Scorable scorable = Make<Scorable>("Ring" + ring, Tags.ROTATABLE, null, typeof(Rotatable));
            scorable.score = 5 * ring;
            Animate(scorable.gameObject, start: false);
            for (int segment = 1; segment <= 4; segment++)
            {
                // Each ring has four segments tagged Destroyable. Each segment has a Colorable for
                // the colour match and a Collider2D that Hit can strike.
                Make<Colorable>($"Ring{ring}_{segment}", Tags.DESTROYABLE, scorable.transform, typeof(SpriteRenderer), typeof(Collider2D));
            }
        }
        // The centre scores 20, and its child Exit is the only collider tagged LevelExit, which
        // completes the level.
        Scorable center = Make<Scorable>("Center");
        center.score = 20;
        Make<Collider2D>("Exit", Tags.LEVEL_EXIT, center.transform, typeof(SpriteRenderer));

        // Passing ScoreController as the other type replaces the RectTransform that Text would add
        // by default.
        ScoreController score = Text("Score", "0", null, typeof(ScoreController)).GetComponent<ScoreController>();
        score.gameObject.tag = Tags.REMOVEABLE_UI;
        score.scoreText = score.GetComponent<TextMeshProUGUI>();
        score.newScoreText = Text("ScorePopup", "", null).GetComponent<TextMeshProUGUI>();
        // The popup text starts hidden.
        score.newScoreText.gameObject.SetActive(false);
        score.duration = .5f;
        collisions.scoreController = score;
        // The timer starts hidden and is listed below as an object of the time mode.
        GameObject timer = Text("Timer", "", null);
        timer.tag = Tags.REMOVEABLE_UI;
        timer.SetActive(false);
        // The time slider starts at 0, hidden, with no change handler.
        GameObject timeSlider = Slider("TimeSlider", 0, null, null);
        timeSlider.AddComponent<TimeSlider>();
        timeSlider.tag = Tags.REMOVEABLE_UI;
        timeSlider.SetActive(false);
        GameObject pause = Button("Pause", null, null);
        pause.tag = Tags.REMOVEABLE_UI;
        GameObject help = Button("Help", null, null);
        help.tag = Tags.REMOVEABLE_UI;

        ColorChangerController colors = Make<ColorChangerController>("ColorChanger");
        colors.playerColorable = player.GetComponent<Colorable>();
        colors.changeColorByTime = changeColorByTime;
        colors.changeColorEverySeconds = 3;
        // Set goes through reflection, because it reaches a field of any access, as the scene file
        // would.
        Set(colors, "slider", timeSlider);

        ColorTimeModeController timeMode = Make<ColorTimeModeController>("ColorTimeMode", Tags.COLOR_TIME_MODE_CONTROLLER);
        // A time level starts with 20 seconds on its timer.
        timeMode.TimerSeconds = 20;
        Set(timeMode, "textSecondsObj", timer);
        // The score belongs to the other modes and the timer to time mode.
        Set(timeMode, "UnrelatedModeObjects", new List<GameObject> { score.gameObject });
        Set(timeMode, "RelatedModeObjects", new List<GameObject> { timer });
        Set(timeMode, "_collisionController", collisions);
        // The collision controller and the time-mode controller hold references to each other.
        collisions.colorTimeModeController = timeMode;

        PauseMenu pauseMenu = Make<PauseMenu>("PauseMenu");
        pauseMenu.pauseMenuCanvas = Inactive("PauseCanvas");
        pauseMenu.loadingSlider = Slider("LoadingSlider", 0, null, null);
        pauseMenu.loadingSlider.SetActive(false);
        // The Pause button's null binding is replaced here.
        pause.GetComponent<Button>().onClick = pauseMenu.PauseGame;
        Transform pauseCanvas = pauseMenu.pauseMenuCanvas.transform;
        Button("Resume", pauseCanvas, pauseMenu.ResumeGame);
        Button("Restart", pauseCanvas, pauseMenu.RestartLevel);
        Button("Menu", pauseCanvas, pauseMenu.ReturnToMenu);
        Button("Quit", pauseCanvas, pauseMenu.QuitGame);

        GameOverMenu gameOver = Make<GameOverMenu>("GameOverMenu", Tags.GAME_OVER_MENU_CONTROLLER);
        collisions.gameOverMenu = gameOver;
        // Both menus share one loading slider.
        gameOver.loadingSlider = pauseMenu.loadingSlider;
        gameOver.gameOverCanvas = Inactive("GameOverCanvas");
        Text("GameOverTitle", "Game over", gameOver.gameOverCanvas.transform);
        gameOver.bestHighScoreTextObjectGameOver = Text("BestScore", "", gameOver.gameOverCanvas.transform);
        // Continue asks for an ad before play resumes.
        Button("Continue", gameOver.gameOverCanvas.transform, gameOver.ShowAdToContinue);
        Button("Restart", gameOver.gameOverCanvas.transform, gameOver.RestartLevel);
        Button("Menu", gameOver.gameOverCanvas.transform, gameOver.ReturnToMenu);
        gameOver.levelCompletedCanvas = Inactive("LevelCompletedCanvas");
        Text("LevelCompletedTitle", "Level completed", gameOver.levelCompletedCanvas.transform);
        gameOver.bestHighScoreTextObjectLevelCompleted = Text("BestScore", "", gameOver.levelCompletedCanvas.transform);
        Button("Next", gameOver.levelCompletedCanvas.transform, gameOver.LoadNextLevel);
        Button("Restart", gameOver.levelCompletedCanvas.transform, gameOver.RestartLevel);
        Button("Menu", gameOver.levelCompletedCanvas.transform, gameOver.ReturnToMenu);
        gameOver.newHighScoreTextObject = Text("NewBest", "New best score!", null);
        // The new-best text starts hidden.
        gameOver.newHighScoreTextObject.SetActive(false);

        TutorialManager tutorial = Make<TutorialManager>("Tutorial");
        tutorial._canvas = Inactive("TutorialCanvas");
        tutorial._panel = Make<RectTransform>("TutorialPanel", null, tutorial._canvas.transform).gameObject;
        Button("Close", tutorial._canvas.transform, tutorial.DisableTutorialPanel);
        help.GetComponent<Button>().onClick = tutorial.EnableTutorialPanel;
        // This is a second Prefabs holder in the level scene, inactive, holding the instruction
        // template and its text child.
        tutorial._instructionsWrapper = Make<Image>("Instruction", null, Inactive("Prefabs").transform, typeof(RectTransform)).gameObject;
        Text("InstructionText", "", tutorial._instructionsWrapper.transform);
    }

    static T Make<T>(string name, string tag = null, Transform parent = null, params Type[] others) where T : Component
    {
        // T is added after the other types. For example, Make<Scorable> with typeof(Rotatable)
        // gives an object with Rotatable, then Scorable, and returns the Scorable.
        var o = new GameObject(name, others.Append(typeof(T)).ToArray());
        // A null tag leaves the object's default tag.
        if (tag != null) o.tag = tag;
        // worldPositionStays false keeps the local position, so page offsets are set relative to
        // the parent.
        if (parent != null) o.transform.SetParent(parent, false);
        return o.GetComponent<T>();
    }

    static GameObject Inactive(string name, Transform parent = null)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent, false);
        o.SetActive(false);
        return o;
    }

    static GameObject Text(string name, string text, Transform parent = null, Type other = null)
    {
        // Without another type, the text gets a RectTransform. Passing one puts that type in its
        // place.
        TextMeshProUGUI label = Make<TextMeshProUGUI>(name, null, parent, other ?? typeof(RectTransform));
        label.text = text;
        return label.gameObject;
    }

    static GameObject Button(string name, Transform parent, Action onClick)
    {
        // The Image lets LevelButton colour the button and lets Show print it.
        Button button = Make<Button>(name, null, parent, typeof(Image));
        button.onClick = onClick;
        return button.gameObject;
    }

    static GameObject Slider(string name, float value, Transform parent, Action<float> onValueChanged)
    {
        // The slider gets no extra component, only the one created by Make.
        Slider slider = Make<Slider>(name, null, parent);
        slider.value = value;
        slider.onValueChanged = onValueChanged;
        return slider.gameObject;
    }

    /// <summary>
    /// The clip is mono at 44100 samples a second, so 0.2 s gives 8820 samples. Volume and pitch
    /// start at 1.
    /// </summary>
    static Audio Clip(string name, float seconds) =>
        new Audio { name = name, clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false), volume = 1, pitch = 1 };

    static void Animate(GameObject o, bool start)
    {
        AnimateUIController animate = o.AddComponent<AnimateUIController>();
        // Exactly one trigger is set: animate on Start when start is true, otherwise animate on
        // each enable.
        animate.animateOnStart = start;
        animate.animateOnEnable = !start;
        // Every animation starts from zero scale and follows PopIn.
        animate.startScale = Vector3.zero;
        animate.AnimationCurve = PopIn;
    }

    static void Ranges(Component lerp, float min, float max)
    {
        // Red, green and blue each get the same two-element range, such as {0.1, 0.3} for the
        // camera.
        foreach (string range in new[] { "redRange", "greenRange", "blueRange" }) Set(lerp, range, new[] { min, max });
    }

    /// <summary>Sets a serialized field, private or public, as the scene file would.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
