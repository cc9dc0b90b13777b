/*
 * Turns the touch slider's value into a lift speed from -1 to 1 and sends it as the ForkliftMove
 * action.
 */
using UnityEngine;

[RequireComponent(typeof(UITouchSlider))]
public class ForkliftActionMove : MonoBehaviour
{
	UITouchSlider  slider;
	float          sliderInverseRange;

	void Awake()
	{	
		slider = gameObject.GetComponent<UITouchSlider>();
		sliderInverseRange = 1.0f / (slider.maxSliderValue - slider.minSliderValue);
	}

	void OnEnable()
	{
		slider.onValueChange += new UITouchSlider.OnValueChange(OnValueChange);
	}
	
	void OnDisable()
	{
		slider.onValueChange -= new UITouchSlider.OnValueChange(OnValueChange);
	}

	void OnValueChange(float value)
	{	
		// For example, with a range of 0 to 100, the value 75 maps to 0.75 * 2 - 1 = 0.5.
		value = Mathf.Clamp((value - slider.minSliderValue) * sliderInverseRange * 2.0f - 1.0f, -1.0f, 1.0f);

		// Values inside ±0.05 become 0 so the lift stops.
		if (Mathf.Abs(value) < 0.05f) value = 0.0f;

		GameManager.SetAction(ActionType.ForkliftMove, value);
	}
}
