/*
 * Turns a touch slider's value into a drive input from -1 to 1, with a small dead zone, and passes
 * it to GameManager on every change.
 */
using UnityEngine;

[RequireComponent(typeof(UITouchSlider))]
public class DriveAction : MonoBehaviour {
    private UITouchSlider slider;
    private float inverseSliderRange;

    void Awake() {
        slider = gameObject.GetComponent<UITouchSlider>();
        inverseSliderRange = 1.0f / (slider.maxSliderValue - slider.minSliderValue);
    }

    void OnEnable() {
        slider.onValueChange += new UITouchSlider.OnValueChange(OnValueChange);
    }

    void OnDisable() {
        // Removing a newly built delegate works because delegates with the same target and method
        // compare equal.
        slider.onValueChange -= new UITouchSlider.OnValueChange(OnValueChange);
    }

    void OnValueChange(float value) {
        // Maps the slider range onto -1..1: with min 0 and max 100, a value of 75 gives 0.75 * 2 -
        // 1 = 0.5.
        float percentage = Mathf.Clamp((value - slider.minSliderValue) * inverseSliderRange * 2.0f - 1.0f, -1.0f, 1.0f);
        // Readings within 5% of centre become exactly 0, so the input rests at zero.
        if (Mathf.Abs(percentage) < 0.05f) {
            percentage = 0.0f;
        }
        GameManager.SetAction(ActionType.Drive, percentage);
    }
}
