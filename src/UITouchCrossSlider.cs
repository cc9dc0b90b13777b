using UnityEngine;

/// <summary>
/// Touch slider on two axes sharing one range; a change of its value is handed to the listeners
/// of onValueChange.
/// </summary>
public class UITouchCrossSlider : MonoBehaviour
{
    public delegate void OnValueChange(Vector2 value);
    public event OnValueChange onValueChange;

    public float minSliderValue = -1.0f;
    public float maxSliderValue = 1.0f;

    Vector2 sliderValue;

    public Vector2 value
    {
        get { return sliderValue; }
        set
        {
            sliderValue.x = Mathf.Clamp(value.x, minSliderValue, maxSliderValue);
            sliderValue.y = Mathf.Clamp(value.y, minSliderValue, maxSliderValue);
            if (onValueChange != null) onValueChange(sliderValue);
        }
    }
}
