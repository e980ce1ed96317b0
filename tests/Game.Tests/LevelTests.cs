/*
 * Plays single levels through the menu and checks what a running level does: how rings are
 * coloured in each mode, timed recolouring, scoring and game over, the time-mode countdown,
 * first-play instructions and UI animations. Each test builds a new Play, which gives the game its
 * own save folder. StartLevel writes the level into the save as unlocked, then clicks through
 * Home, Play, the mode and the level button. Objects are looked up by name through Shown, which
 * returns null for missing or inactive ones, so Assert.Null here means hidden.
 */
using System.Linq;
using Assets.Scripts.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class LevelTests
{
    [Fact]
    public void ColourLevelsTakeOnePalette_MonoLevelsWhiteAndBlack_EveryRingWithThePlayersColour()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 3);
        // Gathers every shown segment colour of rings 1 and 2 together with the player's, so the
        // check below needs one palette holding all of them at once, not a palette per colour.
        Color[] colours = Segments(1).Concat(Segments(2)).Select(s => s.ActiveColor).Append(PlayerColor).ToArray();
        // Palette entries are hex strings, converted with MyUtils.GetColorFromHexColor before
        // being compared with the Color values.
        Assert.Contains(new ColorPalletes().GetColorPalletes().pallets,
            p => colours.All(c => p.Select(MyUtils.GetColorFromHexColor).Contains(c)));
        // Each ring must hold at least one segment of the player's colour, or that ring could not
        // be scored.
        Assert.All(new[] { 1, 2 }, ring => Assert.Contains(Segments(ring), s => s.ActiveColor == PlayerColor));
        Assert.Equal(PlayerColor, Shown<SpriteRenderer>("PlayerSprite").color);

        // The helpers read whatever is currently shown, so the checks below see the mono level
        // just started.
        new Play().StartLevel(LevelMode.MONO, 3);
        Assert.Equal(Color.white, PlayerColor);
        Assert.All(Segments(1).Concat(Segments(2)), s => Assert.True(s.ActiveColor == Color.white || s.ActiveColor == Color.black));
    }

    [Fact]
    public void Level2RecoloursEveryIntervalAndFillsItsTimeSlider()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 2);
        // A reading between 0.4 and 0.6 at 1.5 seconds shows the slider filling with elapsed time
        // rather than jumping at each recolour.
        play.Do("wait 1.5");
        Assert.InRange(Shown<Slider>("TimeSlider").value, 0.4f, 0.6f);

        Colorable segment = Segments(1)[1];
        // Marks the segment with Color.clear, so a different colour after the wait can only come
        // from the level repainting it.
        segment.ActiveColor = Color.clear;
        // Total elapsed time is now 3.1 seconds, by which point the recolour is expected to have
        // run.
        play.Do("wait 1.6");
        Assert.NotEqual(Color.clear, segment.ActiveColor);

        // With changeColorByTime off, the slider is expected to drop to exactly 0 rather than stay
        // at its last fill.
        Shown<ColorChangerController>("ColorChanger").changeColorByTime = false;
        play.Do("wait 1.1");
        Assert.Equal(0, Shown<Slider>("TimeSlider").value);
    }

    [Fact]
    public void TheSameColourScoresTheRing_AnotherColourEndsTheGameWithAShake()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 1);
        // Level 1 opens its instructions with time frozen, so Close is needed before hits take
        // effect.
        play.Do("click Close");
        // The name is taken before the hit, because a scored segment is no longer shown.
        string segment = Segment(true, 2);
        play.Do($"hit {segment}");
        Assert.Null(Shown(segment));
        // The popup shows the ring's 10 points at once, while the Score text only catches up after
        // the 0.6 second wait.
        Assert.Equal("10", Text("ScorePopup"));
        play.Do("wait 0.6");
        Assert.Equal("10", Text("Score"));
        // lastLevelScore holds the same running total as the Score text.
        Assert.Equal(10, Config.lastLevelScore);

        // Kept so the shake can be read after the hit: localPosition.x is off zero right away and
        // back at zero 0.5 seconds later.
        Transform camera = Shown("Main Camera").transform;
        // A segment of another colour ends the game: the Player object is removed and the
        // game-over canvas is shown.
        play.Do($"hit {Segment(false)}");
        Assert.Null(Shown("Player"));
        Assert.NotNull(Shown("GameOverCanvas"));
        Assert.NotEqual(0f, camera.localPosition.x);
        play.Do("wait 0.5");
        Assert.Equal(0f, camera.localPosition.x);
    }

    [Fact]
    public void ANegativeSpeedDoublesARingsPoints_AndTheExitCompletesTheLevel()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 3);
        // Only the popup is checked here; lastLevelScore is read after the exit and its 0.6 second
        // wait, once the total has settled.
        play.Do($"hit {Segment(true)}");
        Assert.Equal("10", Text("ScorePopup"));
        play.Do("hit Exit", "wait 0.6");
        Assert.Equal(30, Config.lastLevelScore);
        Assert.NotNull(Shown("LevelCompletedCanvas"));
    }

    [Fact]
    public void TimeModeCountsDownOnceTheRingsHaveLanded_GainingAndLosingSeconds_UntilGameOver()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR_TIME, 2);
        var timeMode = Shown<ColorTimeModeController>("ColorTimeMode");
        // Time mode hides the Score text, and the Timer for this level starts at 20.
        Assert.Null(Shown("Score"));
        Assert.Equal("20", Text("Timer"));
        // The countdown stays off while the rings are still landing and is on by 0.5 seconds.
        Assert.False(timeMode.countDownActive);

        play.Do("wait 0.5");
        Assert.True(timeMode.countDownActive);
        // The Timer text goes 20 to 22 on a matching hit and to 18 on a wrong one, so in time mode
        // a wrong hit costs seconds instead of ending the game.
        play.Do($"hit {Segment(true)}");
        Assert.Equal("22", Text("Timer"));
        play.Do($"hit {Segment(false)}");
        Assert.Equal("18", Text("Timer"));
        Assert.NotNull(Shown("Player"));

        // Waiting 19 more seconds runs the time out, which removes the player.
        play.Do("wait 19");
        Assert.Null(Shown("Player"));
        // A time-out shows "Try again" and leaves the saved HighScore for COLOR_TIME_2 at 0, so
        // running out of time records no best.
        Assert.Equal("Try again", Text("BestScore"));
        Assert.Equal(0, Config.savedLevels.Data["COLOR_TIME_2"].HighScore);
    }

    [Fact]
    public void TheFirstPlayOfLevel1OpensTheModesInstructions_PausedUntilClosed_AndHelpReopensThem()
    {
        var play = new Play();
        play.StartLevel(LevelMode.MONO, 1);
        // timeScale 0 freezes the level while the instructions are open.
        Assert.Equal(0, Time.timeScale);
        string[] instructions = Shown("TutorialPanel").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
        // Three instruction lines; in mono mode the first names the colour to strike.
        Assert.Equal(3, instructions.Length);
        Assert.Equal("• Strike only WHITE coloured parts", instructions[0]);
        // The Pause button stays hidden while the instructions hold the level frozen and appears
        // once they close.
        Assert.Null(Shown("Pause"));

        play.Do("click Close");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Shown("TutorialCanvas"));
        Assert.NotNull(Shown("Pause"));

        // Help reopens the same instructions and freezes time again.
        play.Do("click Help");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Shown("TutorialCanvas"));
    }

    [Fact]
    public void ACompletedLevel1OrALaterLevelOpensNoInstructions()
    {
        // completed: true marks level 1 as already finished in the save, which is enough to skip
        // the instructions.
        new Play().StartLevel(LevelMode.COLOR, 1, completed: true);
        Assert.Null(Shown("TutorialCanvas"));
        new Play().StartLevel(LevelMode.COLOR, 2);
        Assert.Null(Shown("TutorialCanvas"));
        // With no instructions open, the level runs at normal time.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ItemsPopIn_ColoursDrift_TheTitleSpacingRunsTo0_AndTheFrameTimeIsShown()
    {
        var play = new Play();
        // No level is started yet, so this is the main menu's title.
        GameObject title = Shown("Title");
        // The title starts with negative character spacing and animates it up to 0.
        Assert.InRange(title.GetComponent<TextMeshProUGUI>().characterSpacing, -10, -1);
        Color background = Shown<Image>("Background").color;
        play.Do("wait 2");
        Assert.True(title.GetComponent<AnimateUIController>().hasReachedEndOfAnimation);
        Assert.Equal(1, title.transform.localScale.x);
        Assert.Equal(0, title.GetComponent<TextMeshProUGUI>().characterSpacing);
        // The background colour drifts, so after 2 seconds it differs from the first reading.
        Assert.NotEqual(background, Shown<Image>("Background").color);
        // The label is read from Engine.labels keyed by the FPS object; 16.x or 17.x ms is one
        // frame at 60 fps, since 1000 / 60 ≈ 16.7.
        Assert.Matches(@"^1[67]\.\d ms \(60 fps\)$", Engine.labels[Shown("FPS")]);

        play.StartLevel(LevelMode.COLOR, 3);
        AnimateUIController ring = Shown<AnimateUIController>("Ring1");
        // Right after loading, the ring is still scaling in below 0.9, and it reaches 1 within a
        // second.
        Assert.InRange(ring.transform.localScale.x, 0f, .9f);
        Color sky = Shown<Camera>("Main Camera").backgroundColor, floor = Shown<MeshRenderer>("Floor").material.color;
        play.Do("wait 1");
        Assert.True(ring.hasReachedEndOfAnimation);
        Assert.Equal(1, ring.transform.localScale.x);
        Assert.NotEqual(sky, Shown<Camera>("Main Camera").backgroundColor);
        // The sky colour changes during that second, with its red channel ending between 0.1 and
        // 0.3.
        Assert.InRange(Shown<Camera>("Main Camera").backgroundColor.r, .1f, .3f);
        Assert.NotEqual(floor, Shown<MeshRenderer>("Floor").material.color);
    }
}
