/*
 * Score display: each scoring collision adds the scorable's points to a running target, doubled
 * when the player's speed is negative. The new total is stored on GameConfigManager as the latest
 * level score. A popup then shows the points gained while the on-screen number counts up to the
 * target over duration seconds.
 */
using Assets.Scripts.Managers;
using System.Collections;
using TMPro;
using UnityEngine;


public class ScoreController : MonoBehaviour
{

    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI newScoreText;
    GameConfigManager _configManager;

    public float duration;
    public float durationToFade;
    public int lastTargetScore;

    // Start is called before the first frame update
    public void Start()
    {
        _configManager = GameConfigManager.instance;
    }
    public int GetNewScore(int score)
    {
        int newScore = 0;

        // The stored target carries the total past any count-up still running. If the text shows
        // 10 while the target is 20, a 5-point hit gives 25, not 15. Zero means no hit yet, so the
        // text is read instead.
        if (this.lastTargetScore > 0)
        {
            newScore = this.lastTargetScore + score;
        }
        else
        {
            newScore = GetCurrentScore() + score;
        }

        this.lastTargetScore = newScore;

        return newScore;
    }

    public int GetCurrentScore()
    {
        // Text that does not parse as an integer counts as 0.
        int.TryParse(scoreText.text, out int scoreTextValue);

        return scoreTextValue;
    }

    public void SetScoreForCollision(Collider2D collision, int playerSpeed)
    {
        Scorable scorable = collision.transform.parent.GetComponent<Scorable>();

        if (scorable != null && this.gameObject.activeInHierarchy)
        {
            int multiplier = 1;

            int currentScore = GetCurrentScore();

            //don't apply any multiplier for level exit
            if (collision.tag != Tags.LEVEL_EXIT)
            {
                // A 10-point scorable hit at speed -3 adds 20; at speed 3, or on the level exit,
                // it adds 10.
                multiplier = IsNumberNegative(playerSpeed) ? 2 : 1;
            }

            int newScore = GetNewScore(scorable.score * multiplier);

            _configManager.lastLevelScore = newScore;

            StartCoroutine(this.DisplayNewScore(scorable.score, multiplier));
            StartCoroutine(this.IncrementScoreBy(currentScore, newScore));

            return;
        }

        Debug.LogWarning("Missing:" + typeof(Scorable) + "on" + collision.name);
    }

    public IEnumerator DisplayNewScore(int newScore, int multiplier)
    {
        if (!newScoreText.gameObject.activeInHierarchy)
        {
            newScoreText.gameObject.SetActive(true);
        }


        newScoreText.text = (newScore * multiplier).ToString();

        //show the popup text
        StartCoroutine(MyUtils.FadeTextToAlpha(1f, newScoreText, false));

        //hide the popup
        yield return new WaitForSeconds(1f);
        newScoreText.gameObject.SetActive(false);

        yield return null;

    }

    private IEnumerator IncrementScoreBy(int start, int target)
    {
        float timer = 0;

        while (timer < duration)
        {
            // With start 10, target 30 and duration 2, the text shows 20 after 1 second. A
            // duration of zero or less skips the loop and shows the target at once.
            float progress = timer / duration;

            scoreText.text = ((int)Mathf.Lerp(start, target, progress)).ToString();

            yield return null;

            timer += Time.deltaTime;
        }

        scoreText.text = target.ToString();
    }



    private bool IsNumberNegative(int number)
    {
        return number < 0;
    }
}
