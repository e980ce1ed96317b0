/*
 * Plays an entrance animation on a UI object's transform, from an authored start scale and
 * position to the pose the object had in Awake. Awake captures that pose as the end state. Start
 * or OnEnable then starts the Animation coroutine if its flag is set. The coroutine uses real
 * time, so it keeps playing while Time.timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class AnimateUIController : MonoBehaviour
{
    [Space(10)]
    [Header("Bools")]
    public bool animateOnStart = false;
    public bool animateOnEnable = false;
    public bool offset = false;
    public bool hasReachedEndOfAnimation = false;
    /// <summary>
    /// When true, Animation overwrites delay with a random value in [0, effectTime), and that value
    /// is kept in the field.
    /// </summary>
    public bool RandomDelay = false;

    [Space(10)]
    [Header("Timing")]
    [Header("Delay")]
    public float delay = 0f;
    [Header("Effect Time")]
    public float effectTime = .5f;

    [Space(10)]
    [Header("Scale")]
    public Vector3 startScale;

    [Header("Animation Curve")]
    public AnimationCurve AnimationCurve;

    private Vector3 endScale;

    [Header("Start position")]
    public Vector3 startPosition;
    private Vector3 endPosition;

    void Awake()
    {
        SetUpVariables();
    }

    void Start()
    {
        if (animateOnStart)
        {
            StartCoroutine(Animation());
        }
    }

    void OnEnable()
    {
        if (animateOnEnable)
        {
            StartCoroutine(Animation());
        }
    }    

    /// <summary>
    /// Must run before any Animation call, because the end pose is read from whatever transform
    /// values are present at this moment.
    /// </summary>
    void SetUpVariables()
    {
        endScale = transform.localScale;
        endPosition = transform.localPosition;

        // With offset, startPosition is relative to the end. For example, end (0,100,0) and start
        // (0,-50,0) give a start of (0,50,0). The addition happens once per Awake.
        if (offset) { startPosition += endPosition; }
    }

    IEnumerator Animation()
    {
        transform.localPosition = startPosition;
        transform.localScale = startScale;

        delay = RandomDelay ? Random.Range(0, effectTime) : delay;

        yield return new WaitForSecondsRealtime(delay);

        // Elapsed time is summed from realtimeSinceStartup differences, not Time.deltaTime, so a
        // paused timeScale does not stall the animation.
        float time = 0f;
        float percent = 0f;
        float lastTime = Time.realtimeSinceStartup;

        do
        {
            time += Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;

            percent = Mathf.Clamp01(time / effectTime);

            // LerpUnclamped lets curve values above 1 or below 0 overshoot the end pose, which
            // suits bounce-style curves.
            Vector3 tempScale = Vector3.LerpUnclamped(startScale, endScale, AnimationCurve.Evaluate(percent));
            Vector3 tempPosition = Vector3.LerpUnclamped(startPosition, endPosition, AnimationCurve.Evaluate(percent));

            transform.localScale    = tempScale;
            transform.localPosition = tempPosition;

            yield return null;
        }
        while (percent < 1f);

        hasReachedEndOfAnimation = true;

        // Snaps to the exact end pose after the loop, in case the curve does not end at 1.
        transform.localScale    = endScale;
        transform.localPosition = endPosition;
    }

}
