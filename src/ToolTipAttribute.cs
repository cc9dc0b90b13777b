using UnityEngine;
using System;

/// <summary>
/// Used for creating a custom attribute to display a tooltip in the inspector
/// </summary>

public class ToolTipAttribute : PropertyAttribute {

	public readonly string tooltip;
	public ToolTipAttribute(string text) {
		this.tooltip = text;
	}
}

/// <summary>
/// Used for creating a custom attribute to display a Range control in the inspector
/// 
/// Both constructors set the same range; the first one leaves the tooltip as an empty string.
/// </summary>
public class RangeAttribute : ToolTipAttribute {
	
	public readonly float min;
	public readonly float max;
	public RangeAttribute(float min, float max) : base (String.Empty) {
		this.min = min;
		this.max = max;
	}
	public RangeAttribute(float min, float max, string tooltip) : base (tooltip){
		this.min = min;
		this.max = max;
	}
} 
