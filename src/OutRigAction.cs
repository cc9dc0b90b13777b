/*
 * Turns a UITouchSlider's value into a signed -1..1 out-rig action for GameManager, listening only
 * while this component is enabled.
 */
using UnityEngine;

[RequireComponent( typeof(UITouchSlider) )]
public class OutRigAction : MonoBehaviour {
	private UITouchSlider slider;
	private float inverseSliderRange;

	void Awake() {
		slider = gameObject.GetComponent<UITouchSlider>();

		inverseSliderRange = 1.0f / ( slider.maxSliderValue - slider.minSliderValue );
	}

	void OnEnable() {
		slider.onValueChange += OnValueChange;
	}

	void OnDisable() {
		slider.onValueChange -= OnValueChange;
	}
	
	void OnValueChange( float value ) {
		// Rescales the range to -1..1 and clamps it. For example, with min 0 and max 10, a value
		// of 7.5 gives 7.5 * 0.1 * 2 - 1 = 0.5.
		value = Mathf.Clamp( ( value - slider.minSliderValue ) * inverseSliderRange * 2.0f - 1.0f, -1.0f, 1.0f );

		// Dead zone: results within 0.05 of centre count as no action.
		if( Mathf.Abs( value ) < 0.05f ) {
			value = 0.0f;
		}

		GameManager.SetAction( ActionType.PlatformOutRig, value );
	}
}
