/*
 * Drives a Slider on the same object from a progress value. Lerp clamps the input, so 1.4 shows
 * full and -0.2 shows empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSlider : MonoBehaviour
{
    private Slider slider;
    public float activeTime;

    void Awake()
    {
        slider = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetProgress(float value)
    {
        slider.value = Mathf.Lerp(0, 1, value);
    }
}
