/*
 * Runs the end-of-level screens. It hides gameplay UI, shows the game-over or level-completed
 * canvas, compares GameConfigManager.lastLevelScore with the stored high score and saves progress.
 * Completing a level also writes the next level as unlocked. Continuing after a rewarded ad
 * restores the player and UI, and in COLOR_TIME mode restarts the countdown. Restart, menu and
 * next-level loads go through MyUtils.LoadLevelAsync, and each resets the latest score first.
 * Start must have run before any panel method, because it caches the config manager and the tagged
 * objects.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripts.Managers;
using Assets.Scripts.Data;
using Assets.Scripts.Ads;
using UnityEngine.UI;

public class GameOverMenu : MonoBehaviour
{
    public GameObject gameOverCanvas;
    public GameObject levelCompletedCanvas;
    public GameObject newHighScoreTextObject;
    public GameObject bestHighScoreTextObjectGameOver;
    public GameObject bestHighScoreTextObjectLevelCompleted;
    
    public GameObject loadingSlider;

    private GameConfigManager _gameConfigManager;
    private GameObject[] removableUI;
    private GameObject playerObject;
    public int scoreText;

    ColorTimeModeController _colorTimeModeController;

    public void Start()
    {
        _gameConfigManager = GameConfigManager.instance;

        // Each Start adds a new GameObject carrying AdRewardManager. ShowAdToContinue later
        // reaches it through AdRewardManager.Instance.
        InstantiateNewAdReward();

        // Unity's tag search finds only active objects, so the list is cached here, before
        // RemoveUIElements hides them.
        removableUI = GameObject.FindGameObjectsWithTag(Tags.REMOVEABLE_UI);
        playerObject = GameObject.FindGameObjectWithTag(Tags.PLAYER_CONTROLLER);
        _colorTimeModeController = GameObject.FindGameObjectWithTag(Tags.COLOR_TIME_MODE_CONTROLLER).GetComponent<ColorTimeModeController>();

    }

    public void InstantiateNewAdReward()
    {
        new GameObject("AdRewardManager", new System.Type[] { typeof(AdRewardManager) });
    }

    public void ActivateGameOverPanel()
    {
        RemoveUIElements();

        gameOverCanvas.SetActive(true);

        // In COLOR_TIME mode a game over neither checks nor saves a score. Only the
        // level-completed path does.
        if (!_gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.COLOR_TIME))
        {
            CheckForNewHighScore(false);
            SaveProgress(false);
        }

        DisplayBestHighScore(bestHighScoreTextObjectGameOver);

    }

    public void ActivateLevelCompletedPanel()
    {
        RemoveUIElements();

        levelCompletedCanvas.SetActive(true);

        CheckForNewHighScore(true);
        SaveProgress(true);

        DisplayBestHighScore(bestHighScoreTextObjectLevelCompleted);
    }

    public void ShowAdToContinue()
    {
        // In the editor the ad is skipped and the game continues immediately.
        if (Application.isEditor)
        {
            ContinueGameAfterAd();
        }
        else
        {
            AdRewardManager.Instance.ShowRewardVideo();
        }
    }

    public void ContinueGameAfterAd()
    {
        playerObject.SetActive(true);

        EnableUIElements();

        gameOverCanvas.SetActive(false);
        newHighScoreTextObject.SetActive(false);

        if (_gameConfigManager.activeLevelMode.Equals(LevelMode.COLOR_TIME))
        {
            ContinueTimeMode();
        }
    }

    private void ContinueTimeMode()
    {
        // Gives 10 seconds, refreshes the label and flags, then starts the countdown on this
        // MonoBehaviour. The countdown stops if this object is disabled.
        _colorTimeModeController.TimerSeconds = 10;
        _colorTimeModeController.SetTimerSecondsText(_colorTimeModeController.TimerSeconds.ToString());

        _colorTimeModeController.countDownActive = true;
        _colorTimeModeController.levelCompleted = false;

        StartCoroutine(_colorTimeModeController.TimerSecondsCountdown());
    }

    public void DisplayBestHighScore(GameObject highScoreTextGameObject)
    {
        // Requires a saved record under the active level's key, because the Dictionary indexer
        // throws when the key is missing.
        int bestScore = _gameConfigManager.savedLevels.Data[_gameConfigManager.activeLevel.GenerateKey()].HighScore;

        // Time-mode scores are seconds, and a best of 0 shows "Try again". For example, 42 shows
        // "Best score: 42 seconds".
        string bestScoreString = _gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.COLOR_TIME) ? 
            (bestScore > 0 ? $"Best score: {bestScore} seconds" : "Try again") : $"Best score: {bestScore}";

        highScoreTextGameObject.GetComponent<TextMeshProUGUI>().text = bestScoreString;
    }

    public void SaveProgress(bool levelCompleted)
    {
        Level _level = _gameConfigManager.activeLevel;

        // The new score counts only if it is strictly greater than the stored one, and 0 means no
        // record. With HighScore 120, a score of 150 is saved and a score of 100 saves nothing.
        // _level is the activeLevel object itself, so the update also changes it in memory.
        int newHighscore = _level.HighScore < _gameConfigManager.lastLevelScore ? _gameConfigManager.lastLevelScore : 0;

        if (newHighscore > 0)
        {
            _level.HighScore = newHighscore;
            SaveManager.SaveOrUpdateLevel(_level);
        }

        // The next level is written only on completion and only when a later scene exists.
        // Completing the last scene saves just the score.
        if (SceneManager.GetActiveScene().buildIndex + 1 < SceneManager.sceneCountInBuildSettings && levelCompleted)
        {
            if (newHighscore > 0) _level.HighScore = newHighscore;
            _level.HasCompletedLevel = true;

            // Take the next level (its saved record, else a new one) and save it
            Level nextLevel = GetNextLevel();

            // Writes the completed level and the unlocked next level in one call.
            Level[] levelsToUpdate = new Level[]
            {
               _level, nextLevel
            };

            SaveManager.SaveOrUpdateLevels(levelsToUpdate);
        }
    }

    protected Level GetNextLevel()
    {
        // The next level's saved record where there is one; else it copies the current mode and
        // starts unlocked, uncompleted and with zero score.
        Level nextLevel = new Level()
        {
            BuildIndex = SceneManager.GetActiveScene().buildIndex + 1,
            LevelMode = _gameConfigManager.activeLevel.LevelMode,
            UnlockedLevel = true,
            HasCompletedLevel = false,
            HighScore = 0
        };
        // The candidate's own GenerateKey is the lookup key, so any saved progress on the next
        // level is preserved, not reset.
        return _gameConfigManager.savedLevels.Data.TryGetValue(nextLevel.GenerateKey(), out Level saved) ? saved : nextLevel;
    }

    public void CheckForNewHighScore(bool levelCompleted = false)
    {
        // Both panel methods call this before SaveProgress, so it compares against the record as
        // it stood before this run.
        int newHighscore = 0;
        if (_gameConfigManager != null)
        {
            if (!_gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.COLOR_TIME))
            {
                newHighscore = _gameConfigManager.savedLevels.Data[_gameConfigManager.activeLevel.GenerateKey()].HighScore < _gameConfigManager.lastLevelScore ? _gameConfigManager.lastLevelScore : 0;
            }
            else if (_gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.COLOR_TIME) && levelCompleted)
            {
                Debug.Log(_gameConfigManager.savedLevels.Data[_gameConfigManager.activeLevel.GenerateKey()].HighScore);
                newHighscore = _gameConfigManager.savedLevels.Data[_gameConfigManager.activeLevel.GenerateKey()].HighScore < _gameConfigManager.lastLevelScore ? _gameConfigManager.lastLevelScore : 0;
            }
        }


        if (newHighscore > 0)
        {
            newHighScoreTextObject.SetActive(true);

            TextMeshProUGUI TMPTxt = newHighScoreTextObject.GetComponent<TextMeshProUGUI>();
            // Passes 0.5 as duration and 5 as stopAfterSeconds to MyUtils.BlinkText.
            FadeInAndFadeOutTransition(TMPTxt, 0.5f, 5f);
        }
    }

    protected void FadeInAndFadeOutTransition(TextMeshProUGUI text, float duration, float stopAfterSeconds)
    {
        StartCoroutine(MyUtils.BlinkText(text, duration, stopAfterSeconds));
    }

    public void RestartLevel()
    {
        if (_gameConfigManager != null)
        {
            _gameConfigManager.ResetLatestLevelScore();
        }

        StartCoroutine(MyUtils.LoadLevelAsync(SceneManager.GetActiveScene().buildIndex, loadingSlider));
        // Restores normal time in case the game was paused when restart was pressed.
        Time.timeScale = 1;
    }

    public void ReturnToMenu()
    {
        if (_gameConfigManager != null)
        {
            _gameConfigManager.ResetLatestLevelScore();
        }

        // Build index 0 is also where LoadNextLevel goes after the last scene.
        StartCoroutine(MyUtils.LoadLevelAsync(0, loadingSlider));
    }

    public void LoadNextLevel()
    {
        int nextBuildIndex = SceneManager.GetActiveScene().buildIndex + 1;

        if (_gameConfigManager != null)
        {
            _gameConfigManager.ResetLatestLevelScore();
        }

        if (nextBuildIndex < SceneManager.sceneCountInBuildSettings)
        {
            // Set before loading so the next scene sees the right level, including its saved
            // record if one exists.
            _gameConfigManager.activeLevel = GetNextLevel();

            // Load next level
            StartCoroutine(MyUtils.LoadLevelAsync(nextBuildIndex, loadingSlider));
        }
        else
        {
            StartCoroutine(MyUtils.LoadLevelAsync(0, loadingSlider));
        }
    }


    public void QuitGame()
    {
        Application.Quit();
    }

    protected void EnableUIElements()
    {
        MyUtils.EnableObjects(removableUI);
    }

    protected void RemoveUIElements()
    {
        MyUtils.DisableObjects(removableUI);
    }
}
