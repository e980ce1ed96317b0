/*
 * Pause, resume, restart and return-to-menu actions. Pausing shows the pause canvas, hides UI
 * tagged as removable and sets the time scale to zero; resuming undoes each step. The static
 * gameIsPaused flag mirrors the time scale, so other code can read the paused state without a
 * reference. Restart and menu both clear the latest level score before loading asynchronously with
 * the loading slider.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenuCanvas;
    public GameObject loadingSlider;

    GameConfigManager _gameConfigManager;
    GameObject[] _removableUIElements;
    public static bool gameIsPaused = false;

    public void Start()
    {
        _gameConfigManager = GameConfigManager.instance;
        // Captured once here, and a tag lookup finds only active objects, so removable UI created
        // or hidden later is not toggled.
        _removableUIElements = GameObject.FindGameObjectsWithTag(Tags.REMOVEABLE_UI);

    }

    public void PauseGame()
    {
        pauseMenuCanvas.SetActive(true);
        MyUtils.DisableObjects(_removableUIElements);
        PauseGameTime();
    }

    public void ResumeGame()
    {
        pauseMenuCanvas.SetActive(false);
        MyUtils.EnableObjects(_removableUIElements);
        UnPauseGameTime();
    }

    public void RestartLevel()
    {
        //reset state each time we restart the level 
        //because they persist from a session to session
        if (_gameConfigManager != null)
        {
            _gameConfigManager.ResetLatestLevelScore();
        }

        StartCoroutine(MyUtils.LoadLevelAsync(SceneManager.GetActiveScene().buildIndex, loadingSlider));

        Time.timeScale = 1f;
    }

    public void ReturnToMenu()
    {
        if (_gameConfigManager != null)
        {
            _gameConfigManager.ResetLatestLevelScore();
        }
        StartCoroutine(MyUtils.LoadLevelAsync(0, loadingSlider));
        UnPauseGameTime();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void UnPauseGameTime()
    {
        //normal time
        Time.timeScale = 1f;
        gameIsPaused = false;
    }

    public void PauseGameTime()
    {
        //frozen time
        Time.timeScale = 0f;
        gameIsPaused = true;
    }
}
