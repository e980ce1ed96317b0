using Assets.Scripts.Data;
using Assets.Scripts.Managers;
using UnityEngine;

/// <summary>
/// Decides what the player's touch does: a segment of its own colour scores, another colour ends
/// the game (or costs time in colour-time mode), and the exit completes the level.
/// </summary>
public class PlayerCollisionController : MonoBehaviour
{
    public int speed;

    public ScoreController scoreController;
    public ColorTimeModeController colorTimeModeController;
    public GameOverMenu gameOverMenu;
    public CameraShakeController cameraShake;

    private Colorable playerColorable;
    private GameConfigManager _gameConfigManager;

    void Start()
    {
        playerColorable = GetComponent<Colorable>();
        _gameConfigManager = GameConfigManager.instance;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        bool timeMode = _gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.COLOR_TIME);

        if (collision.tag == Tags.DESTROYABLE)
        {
            if (collision.GetComponent<Colorable>().ActiveColor == playerColorable.ActiveColor)
            {
                scoreController.SetScoreForCollision(collision, speed);
                if (timeMode) colorTimeModeController.IncreaseTimeSeconds(2);
                collision.gameObject.SetActive(false);
            }
            else if (timeMode)
            {
                colorTimeModeController.DecreaseTimeSeconds(4);
                collision.gameObject.SetActive(false);
            }
            else
            {
                CollisionActionForGameOver();
            }
        }
        else if (collision.tag == Tags.LEVEL_EXIT)
        {
            scoreController.SetScoreForCollision(collision, speed);
            if (timeMode)
            {
                colorTimeModeController.StopTimer();
                colorTimeModeController.levelCompleted = true;
                _gameConfigManager.lastLevelScore = colorTimeModeController.TimerSeconds;
            }
            gameOverMenu.ActivateLevelCompletedPanel();
        }
    }

    public void CollisionActionForGameOver()
    {
        gameObject.SetActive(false);
        // Started on the camera's own script, so the shake outlives the hidden player.
        cameraShake.StartCoroutine(cameraShake.Shake(.3f, .2f));
        gameOverMenu.ActivateGameOverPanel();
    }
}
