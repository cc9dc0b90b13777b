/*
 * Turns touch slider input into flusher actions: a single slider drives the tube, and a cross
 * slider drives turn (x) and move (y). Each raw value is mapped from the slider's min..max to
 * -1..1 with a 0.05 dead zone, then sent to GameManager.SetAction.
 */
using UnityEngine;

public class FlusherAction : MonoBehaviour
{
    private UITouchCrossSlider crossSlider;
    private float crossSliderInverseRange;

    private UITouchSlider slider;
    private float sliderInverseRange;

    void Awake()
    {
        crossSlider = gameObject.GetComponent<UITouchCrossSlider>();
        if (crossSlider != null)
        {
            crossSliderInverseRange = 1f / (crossSlider.maxSliderValue - crossSlider.minSliderValue);
        }

        slider = gameObject.GetComponent<UITouchSlider>();
        if (slider != null)
        {
            sliderInverseRange = 1f / (slider.maxSliderValue - slider.minSliderValue);
        }
    }

    /// <summary>
    /// Handlers are attached only while enabled and removed in OnDisable, so a disabled object
    /// sends no actions.
    /// </summary>
    void OnEnable()
    {
        if (crossSlider != null)
        {
            crossSlider.onValueChange += OnValueChange;
        }

        if (slider != null)
        {
            slider.onValueChange += OnValueChange;
        }
    }

    void OnDisable()
    {
        if (crossSlider != null)
        {
            crossSlider.onValueChange -= OnValueChange;
        }

        if (slider != null)
        {
            slider.onValueChange -= OnValueChange;
        }
    }

    void OnValueChange(float value)
    {
        // With min 0 and max 100, a value of 75 gives 0.75 × 2 − 1 = 0.5. Results within 0.05 of
        // the centre become 0, so a centred slider sends no motion.
        value = Mathf.Clamp((value - slider.minSliderValue) * sliderInverseRange * 2f - 1f, -1f, 1f);
        if (Mathf.Abs(value) < 0.05f)
        {
            value = 0f;
        }

        GameManager.SetAction(ActionType.FlusherTube, value);
    }

    void OnValueChange(Vector2 value)
    {
        // Both axes use the cross slider's single min and max.
        float x = Mathf.Clamp((value.x - crossSlider.minSliderValue) * crossSliderInverseRange * 2f - 1f, -1f, 1f);
        float y = Mathf.Clamp((value.y - crossSlider.minSliderValue) * crossSliderInverseRange * 2f - 1f, -1f, 1f);
        if (Mathf.Abs(y) < 0.05f)
        {
            y = 0f;
        }
        if (Mathf.Abs(x) < 0.05f)
        {
            x = 0f;
        }

        // x is sent as the turn action and y as the move action.
        GameManager.SetAction(ActionType.FlusherTurn, x);
        GameManager.SetAction(ActionType.FlusherMove, y);
    }
}
