using UnityEngine;

/// <summary>
/// Touch slider; a change of its value is handed to the listeners of onValueChange.
/// </summary>
public class UITouchSlider : MonoBehaviour
{
    public delegate void OnValueChange(float value);
    public event OnValueChange onValueChange;

    public float minSliderValue = -1.0f;
    public float maxSliderValue = 1.0f;

    float sliderValue;

    public float value
    {
        get { return sliderValue; }
        set
        {
            sliderValue = Mathf.Clamp(value, minSliderValue, maxSliderValue);
            if (onValueChange != null) onValueChange(sliderValue);
        }
    }
}
