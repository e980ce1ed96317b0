/*
 * Checks the main menu and the save around it: seeding on first start, music and effect playback,
 * scene navigation and quit, persisted volumes, mode and level buttons, the loading slider, a bad
 * build index, dev mode, and paged level lists. Each test drives a new Play through clicks,
 * slides, drags and waits. Restart makes a new Play on the same save folder, so whatever was
 * written there is read back as on a second launch. Config is the current GameConfigManager
 * instance, so it is re-read after each start.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void TheFirstStartSeedsLevel1OfEachMode_AndALaterStartLoadsTheSave()
    {
        var play = new Play();
        // A fresh save holds exactly level 1 of each mode, keyed as mode name then build index, in
        // this order.
        Assert.Equal(new[] { "COLOR_1", "MONO_1", "COLOR_TIME_1" }, Config.savedLevels.Data.Keys);
        Config.savedLevels.Data["MONO_1"].HighScore = 7;
        // Writes the changed record to the save folder so the next start can read it back.
        SaveManager.SaveOrUpdateLevel(Config.savedLevels.Data["MONO_1"]);

        // The returned Play is not kept; Config is static, so the new start's data is still read
        // through it.
        play.Restart();
        Assert.Equal(7, Config.savedLevels.Data["MONO_1"].HighScore);
    }

    [Fact]
    public void MusicPlaysItsTracksInTurn_AndEffectsPlayByName()
    {
        var play = new Play();
        AudioSource[] tracks = Shown("AudioMusic").GetComponents<AudioSource>();
        // Tracks play in turn: track 1 is playing at 3.2 seconds, and track 0 plays again by 9.3
        // seconds.
        Assert.True(tracks[0].isPlaying);
        play.Do("wait 3.2");
        Assert.True(tracks[1].isPlaying);
        Assert.False(tracks[0].isPlaying);
        play.Do("wait 6.1");
        Assert.True(tracks[0].isPlaying);

        // The effects source stays silent until a button click plays through it.
        AudioSource click = Shown("AudioEffects").GetComponent<AudioSource>();
        Assert.False(click.isPlaying);
        play.Do("click Play");
        Assert.True(click.isPlaying);
    }

    [Fact]
    public void MainMenuShowsTheModes_IgnoresAnIndexPastTheScenes_GoesHomeAndQuits()
    {
        var play = new Play();
        play.Do("click Play");
        Assert.NotNull(Shown("ColorMode"));

        // Build index 4 is past the scenes, so the request is ignored and the mode panel stays
        // shown after the wait.
        Shown<MainMenu>("Menu").LoadScene(4);
        play.Do("wait 0.1");
        Assert.NotNull(Shown("ColorMode"));

        play.Do("click Home");
        // Home goes to scene 0, the menu, with the mode panel closed.
        Assert.Equal(0, Scene);
        Assert.Null(Shown("ColorMode"));

        play.Do("click Quit");
        // Quit stops the host.
        Assert.False(play.Host.Running);
    }

    [Fact]
    public void VolumeSlidersSetEverySourceAndApplyAtTheNextStart()
    {
        var play = new Play();
        // Each slide sets every AudioSource on its object, so all music tracks take the same
        // volume.
        play.Do("click Options", "slide MusicSlider 0.3", "slide EffectsSlider 0.6");
        Assert.All(Shown("AudioMusic").GetComponents<AudioSource>(), s => Assert.Equal(0.3f, s.volume));
        Assert.Equal(0.6f, Shown<AudioSource>("AudioEffects").volume);

        // Reassigned so the later clicks go to the new start's host.
        play = play.Restart();
        Assert.All(Shown("AudioMusic").GetComponents<AudioSource>(), s => Assert.Equal(0.3f, s.volume));
        Assert.Equal(0.6f, Shown<AudioSource>("AudioEffects").volume);
        play.Do("click Options");
        // On the second start the sliders open at the saved values.
        Assert.Equal(0.3f, Shown<Slider>("MusicSlider").value);
        Assert.Equal(0.6f, Shown<Slider>("EffectsSlider").value);
    }

    [Fact]
    public void ModeButtonsStyleTheUnlockedLevels_AndAnUnlockedOneLoadsBehindTheSlider()
    {
        var play = new Play();
        // A fresh save unlocks only level 1 of time mode: it gets the TimeLevel sprite drawn
        // sliced, while the locked level 2 has no sprite.
        play.Do("click Play", "click TimeMode");
        Assert.Equal(LevelMode.COLOR_TIME, Config.activeLevelMode);
        Assert.Equal("TimeLevel", Shown<Image>("Time_1").sprite.name);
        Assert.Equal(Image.Type.Sliced, Shown<Image>("Time_1").type);
        Assert.Null(Shown<Image>("Time_2").sprite);

        play.Do("click MonoMode");
        // An unlocked mono level's label is black.
        Assert.Equal(Color.black, Shown("Mono_1").GetComponentInChildren<TextMeshProUGUI>().color);

        // Color_2 is locked, so clicking it loads nothing and the scene stays 0.
        play.Do("click ColorMode", "click Color_2", "wait 0.2");
        Assert.Equal(0, Scene);

        // After 0.02 seconds the loading slider is part filled; the level scene is active by 0.2
        // seconds.
        play.Do("click Color_1", "wait 0.02");
        Assert.InRange(Shown<Slider>("LoadingSlider").value, 0.1f, 1f);
        play.Do("wait 0.2");
        Assert.Equal(1, Scene);
        // The active level is the very Level object held in the save, so changes to it land in the
        // save.
        Assert.Same(Config.savedLevels.Data["COLOR_1"], Config.activeLevel);
        Assert.Equal(LevelMode.COLOR, Config.activeLevelMode);
    }

    [Fact]
    public void ALevelPastTheScenesIsLogged_AndDevModeOpensEveryLevel()
    {
        var play = new Play();
        // Level 5 has no scene: the menu stays and the not-found line is written to Player.log in
        // the save folder.
        play.StartLevel(LevelMode.COLOR, 5);
        Assert.Equal(0, Scene);
        Assert.Contains("Level with build index: 5 not found.", play.Log);

        LevelManager levels = Shown<LevelManager>("Menu");
        // devMode makes SetActiveLevelsToPanels unlock every level entity with a build index above
        // 0, whatever the save says.
        levels.devMode = true;
        levels.SetActiveLevelsToPanels();
        Assert.All(Engine.Objects.Select(o => o.GetComponent<LevelEntity>()).Where(l => l != null && l.BuildIndex > 0), l => Assert.True(l.UnlockedLevel));
    }

    [Fact]
    public void PagesOpenOnTheLatestLevel_ShowABulletEach_AndSnapAfterADrag()
    {
        var play = new Play();
        play.Do("click Play", "click ColorMode", "wait 0.02");
        // Two pages give two bullets; the current one has alpha FF and the other 22.
        TextMeshProUGUI bullets = Shown<TextMeshProUGUI>("PanelIndicator(Clone)");
        Assert.Equal("<alpha=#FF>•<alpha=#22>•", bullets.text);
        Assert.Null(Shown("Page2"));

        // A 400 unit drag to the left ends, within a second, snapped to -600, a whole page, with
        // page 2 shown and page 1 hidden.
        play.Do("drag -400", "wait 1");
        Assert.Equal(-600, Shown<RectTransform>("Strip").anchoredPosition.x, 1);
        Assert.Equal("<alpha=#22>•<alpha=#FF>•", bullets.text);
        Assert.NotNull(Shown("Page2"));
        Assert.Null(Shown("Page1"));

        // An unlocked level 12 makes mono mode open on the page that holds it.
        Config.savedLevels.Data["MONO_12"] = new Level { BuildIndex = 12, LevelMode = LevelMode.MONO, UnlockedLevel = true };
        play.Do("click MonoMode", "wait 1");
        Assert.Equal(-600, Shown<RectTransform>("Strip").anchoredPosition.x, 1);

        // Pages hold nine levels each in a 3 by 3 grid 300 units apart, from (-150, 150) at the
        // top left to (150, -150) at the bottom right.
        Assert.Equal(9, Shown("LevelsPage_2").GetComponentsInChildren<LevelEntity>().Length);
        Assert.NotNull(Shown("LevelsPage_1").GetComponentsInChildren<Button>().Single(b => b.name == "Level_9"));
        var grid = Shown("LevelsPage_1").GetComponentsInChildren<Button>().Select(b => b.transform.localPosition).ToList();
        Assert.Equal(new Vector3(-150, 150, 0), grid[0]);
        Assert.Equal(new Vector3(150, -150, 0), grid[8]);
        Assert.Equal(9, grid.Distinct().Count());
    }
}
