/*
 * Runs the countdown for COLOR_TIME levels. Awake gathers the AnimateUIController of every
 * rotatable and shows the starting seconds; Start hides the objects that belong to other modes and
 * shows this mode's own. FixedUpdate starts a one-second countdown once every rotatable animation
 * has reached its end, and when time runs out before levelCompleted is set, the collision
 * controller's game-over action runs. IncreaseTimeSeconds and DecreaseTimeSeconds change the
 * remaining seconds with a coloured blink, StopTimer cancels the countdown, and levelCompleted
 * blocks both a restart and the game-over call.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Managers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorTimeModeController : MonoBehaviour
{
    private GameConfigManager _gameConfigManager;

    public int TimerSeconds = 60;

    TextMeshProUGUI textSeconds;

    [SerializeField]
    GameObject textSecondsObj;

    [SerializeField]
    List<GameObject> UnrelatedModeObjects;

    [SerializeField]
    List<GameObject> RelatedModeObjects;

    [SerializeField]
    PlayerCollisionController _collisionController;

    public bool countDownActive = false;

    float MaxTimeToWaitBeforeStartingCountdown;

    public bool levelCompleted = false;

    List<AnimateUIController> AnimateUiControllers;

    private Coroutine timerCoroutine;

    private void Awake()
    {
        _gameConfigManager = GameConfigManager.instance;
        // Expects each object tagged rotatable to carry a Rotatable, whose object supplies the
        // AnimateUIController.
        AnimateUiControllers = GameObject.FindGameObjectsWithTag(Tags.ROTATABLE)
            .Select(x => x.GetComponent<Rotatable>())
            .Select(y => y.GetComponent<AnimateUIController>()).ToList();
        textSeconds = textSecondsObj.GetComponent<TextMeshProUGUI>();
        textSeconds.text = TimerSeconds.ToString();

    }

    void Start()
    {
        if (_gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.COLOR_TIME))
        {
            DisableUnrelatedElements();
            EnableRelatedElements();
        }
    }

    void FixedUpdate()
    {
        if (_gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.COLOR_TIME))
        {
            // levelCompleted is set after game over, so a finished countdown is never started
            // again.
            if (!countDownActive && !levelCompleted && AllRotateablesAnimationsCompleted())
            {
                countDownActive = true;
                StartTimer();
            }
            // Clearing the flag ends the countdown loop after its current one-second wait.
            if (TimerSeconds <= 0)
            {
                countDownActive = false;
            }
        }
    }

    public bool AllRotateablesAnimationsCompleted()
    {
        if (AnimateUiControllers.Any())
        {
            // True only when every controller has reached its end; one of three still animating
            // gives false.
            return !AnimateUiControllers.Select(x => x.hasReachedEndOfAnimation).ToList().Contains(false);
        } else
        {
            Debug.LogWarning("No animation set on destroyables");
            return true;
        }
    }

    void EnableRelatedElements()
    {
        RelatedModeObjects.ForEach(x => {
            x.SetActive(true);
        });
    }

    void DisableUnrelatedElements()
    {
        UnrelatedModeObjects.ForEach(x => {
            x.SetActive(false);
        });
    }

    public void IncreaseTimeSeconds(int seconds)
    {
        // The compound assignment updates the field and the local together: 10 plus 5 leaves both
        // at 15.
        var newTimerValue = TimerSeconds += seconds;
        SetTimerSecondsText(newTimerValue.ToString());
        Color colorChanged = MyUtils.GetColorFromHexColor("#00F894");
        textSeconds.color = colorChanged;
        StartCoroutine(MyUtils.BlinkText(textSeconds, 0.2f, 1f, colorChanged));
        textSeconds.color = Color.white;
    }

    public void DecreaseTimeSeconds(int seconds)
    {
        // Taking 5 from 3 gives -2, which is clamped to 0 and shown as 0 without a blink;
        // FixedUpdate then ends the countdown.
        var newTimerValue = TimerSeconds -= seconds;

        if (newTimerValue > 0)
        {
            SetTimerSecondsText(newTimerValue.ToString());
            Color colorChanged = MyUtils.GetColorFromHexColor("#F7432C");
            textSeconds.color = colorChanged;
            StartCoroutine(MyUtils.BlinkText(textSeconds, 0.2f, 1f, colorChanged));
            textSeconds.color = Color.white;
        } else
        {
            TimerSeconds = 0;
            SetTimerSecondsText("0");
        }
        
    }

    public IEnumerator TimerSecondsCountdown()
    {
        countDownActive = true;
        // Ticks one second at a time; a change made by Increase or DecreaseTimeSeconds shows up at
        // the next tick.
        while (countDownActive && TimerSeconds > 0) {           
            yield return new WaitForSeconds(1);
            TimerSeconds--;
            SetTimerSecondsText((TimerSeconds >= 0) ? TimerSeconds.ToString() : "0");
        }
        countDownActive = false;

        // countDownActive is always false at this point, so only levelCompleted decides whether
        // game over is triggered.
        if (!countDownActive && !levelCompleted)
        {
            _collisionController.CollisionActionForGameOver();
            levelCompleted = true;
        }
        
    }

    public void StartTimer()
    {
        timerCoroutine = StartCoroutine(TimerSecondsCountdown());
    }

    /// <summary>
    /// A stopped countdown skips the game-over check and leaves countDownActive true, so
    /// FixedUpdate does not start another.
    /// </summary>
    public void StopTimer()
    {
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }
    }

    public void SetTimerSecondsText(string time)
    {
        textSeconds.text = time;
    }
}
