/*
 * Checks how progress moves through a level: pausing and resuming, restart and return to the menu,
 * game-over best scores, unlocking and loading the next level, time-mode bests, continuing after a
 * rewarded ad, and the save across a restart. Tests act through Play's clicks, hits and waits and
 * read results from shown objects and the static Config save. Restart stands for a second launch
 * on the same folder.
 */
using System.IO;
using Assets.Scripts.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ProgressTests
{
    [Fact]
    public void PauseFreezesAndResumes_RestartReloads_MenuRestoresTheTime_QuitEnds()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 3);
        // Pause freezes time and shows the pause canvas in place of the score; Resume reverses
        // both.
        play.Do("click Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Shown("PauseCanvas"));
        Assert.Null(Shown("Score"));
        play.Do("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Shown("PauseCanvas"));
        Assert.NotNull(Shown("Score"));

        // A ring is scored first so the restart has a non-zero score to reset.
        play.Do($"hit {Segment(true)}", "click Pause", "click Restart", "wait 0.2");
        // Restart reloads the same build index, 3, with time running and the score at 0.
        Assert.Equal(3, Scene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0", Text("Score"));
        Assert.Equal(0, Config.lastLevelScore);

        play.Do("click Pause", "click Menu", "wait 0.2");
        Assert.Equal(0, Scene);
        Assert.Equal(1, Time.timeScale);
        // Leaving through the menu clears the static gameIsPaused flag and sets timeScale back to
        // 1 after the pause set it to 0.
        Assert.False(PauseMenu.gameIsPaused);

        play.StartLevel(LevelMode.COLOR, 3);
        play.Do("click Pause", "click Quit");
        Assert.False(play.Host.Running);
    }

    [Fact]
    public void AGameOverShowsAndSavesANewBest_AndRestartResetsTheScore()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 3);
        // The 0.6 second wait lets the 10 points settle before the wrong hit ends the game.
        play.Do($"hit {Segment(true)}", "wait 0.6", $"hit {Segment(false)}");
        Assert.Equal("Best score: 10", Text("BestScore"));
        Assert.NotNull(Shown("NewBest"));
        // A score above the saved best is written to COLOR_3's HighScore and flagged with NewBest.
        Assert.Equal(10, Config.savedLevels.Data["COLOR_3"].HighScore);

        play.Do("click Restart", "wait 0.2");
        Assert.Equal(0, Config.lastLevelScore);
        // After the restart, a game over at 0 shows the kept best of 10 without NewBest.
        play.Do($"hit {Segment(false)}");
        Assert.Null(Shown("NewBest"));
        Assert.Equal("Best score: 10", Text("BestScore"));
    }

    [Fact]
    public void CompletingALevelUnlocksTheNext_KeepingItsSavedRecord_AndNextLoadsIt_ThenTheMenu()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 1);
        // Exit completes level 1 and unlocks level 2 in the save.
        play.Do("click Close", "hit Exit");
        Assert.True(Config.savedLevels.Data["COLOR_1"].HasCompletedLevel);
        Assert.True(Config.savedLevels.Data["COLOR_2"].UnlockedLevel);

        // A record for level 3 is placed ahead; completing level 2 keeps that same object and its
        // best of 99 rather than replacing it.
        var saved = new Level { BuildIndex = 3, LevelMode = LevelMode.COLOR, UnlockedLevel = true, HasCompletedLevel = true, HighScore = 99 };
        Config.savedLevels.Data["COLOR_3"] = saved;
        play.Do("click Next", "wait 0.2");
        Assert.Equal(2, Scene);
        Assert.Same(Config.savedLevels.Data["COLOR_2"], Config.activeLevel);
        play.Do("hit Exit");
        Assert.Same(saved, Config.savedLevels.Data["COLOR_3"]);
        Assert.Equal(99, saved.HighScore);

        // Next from level 2 opens the saved level 3 record, and after level 3 Next returns to
        // scene 0.
        play.Do("click Next", "wait 0.2");
        Assert.Same(saved, Config.activeLevel);
        play.Do("hit Exit", "click Next", "wait 0.2");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void TimeModeSavesTheSecondsLeftAsTheBest()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR_TIME, 3);
        // In time mode the best is the seconds left at the exit, 18 here, shown with a seconds
        // suffix.
        play.Do("wait 2.6", "hit Exit");
        Assert.Equal(18, Config.savedLevels.Data["COLOR_TIME_3"].HighScore);
        Assert.Equal("Best score: 18 seconds", Text("BestScore"));
        Assert.NotNull(Shown("NewBest"));
    }

    [Fact]
    public void ARewardedAdContinuesTheGame_AndTimeModeRestartsAt10()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 3);
        // A wrong hit ends the game; Continue brings back the player and score and hides the
        // game-over canvas.
        play.Do($"hit {Segment(false)}", "click Continue");
        Assert.NotNull(Shown("Player"));
        Assert.NotNull(Shown("Score"));
        Assert.Null(Shown("GameOverCanvas"));

        play = new Play();
        play.StartLevel(LevelMode.COLOR_TIME, 3);
        // Continuing after a time-out sets the timer to 10, which counts down again: 9 after 1.1
        // seconds.
        play.Do("wait 21", "click Continue");
        Assert.NotNull(Shown("Player"));
        Assert.Equal("10", Text("Timer"));
        play.Do("wait 1.1");
        Assert.Equal("9", Text("Timer"));
    }

    [Fact]
    public void TheSaveIsEncrypted_AndProgressSurvivesARestart()
    {
        var play = new Play();
        play.StartLevel(LevelMode.COLOR, 1);
        // After a completed level, the level save file does not contain the plain text COLOR.
        play.Do("click Close", $"hit {Segment(true)}", "wait 0.6", "hit Exit");
        Assert.DoesNotContain("COLOR", File.ReadAllText(Path.Combine(play.DataPath, SaveManager.LEVELS_SAVE)));

        play = play.Restart();
        // Completion and a best of 25 survive the restart, and colour level 2 shows the unlocked
        // ColorLevel sprite.
        Assert.True(Config.savedLevels.Data["COLOR_1"].HasCompletedLevel);
        Assert.Equal(25, Config.savedLevels.Data["COLOR_1"].HighScore);
        play.Do("click Play", "click ColorMode");
        Assert.Equal("ColorLevel", Shown<Image>("Color_2").sprite.name);
    }
}
