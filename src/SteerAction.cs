/*
 * Turns a touch slider's value into a steering input from -1 to 1, with a small dead zone and a
 * squared response, and passes it to GameManager.
 */
using UnityEngine;

[RequireComponent(typeof(UITouchSlider))]
public class SteerAction : MonoBehaviour {
    private UITouchSlider slider;
    private float inverseSliderRange;
    
    void Awake() {
        slider = gameObject.GetComponent<UITouchSlider>();
        // Computed once in Awake, so a slider range changed after Awake is not picked up.
        inverseSliderRange = 1.0f / (slider.maxSliderValue - slider.minSliderValue);
    }

    void OnEnable() {
        slider.onValueChange += new UITouchSlider.OnValueChange(OnValueChange);
    }
    
    void OnDisable() {
        slider.onValueChange -= new UITouchSlider.OnValueChange(OnValueChange);
    }
    
    void OnValueChange(float value) {
        float percentage = Mathf.Clamp((value - slider.minSliderValue) * inverseSliderRange * 2.0f - 1.0f, -1.0f, 1.0f);
        if (Mathf.Abs(percentage) < 0.05f) {
            percentage = 0.0f;
        }
        
        // Squaring while keeping the sign gives finer control near centre: 0.5 becomes 0.25 and
        // -0.5 becomes -0.25, while ±1 stays ±1.
        GameManager.SetAction(ActionType.Steer, percentage * percentage * Mathf.Sign(percentage));
    }
}
