/*
 * Slides a UI element in from off screen and fades it in through the UIPanel on its first child.
 * Each time it is enabled, the progress value restarts at 0 and rises to 1 over half a second.
 * While vehicleCheck is set and the vehicle is not ready, the element is held at its start
 * position.
 */
using UnityEngine;

public class UIAnimation : MonoBehaviour {
	public enum Direction {
		Top,
		Bottom,
		Left,
		Right
	}
	
	public Direction direction = Direction.Bottom;
	public bool vehicleCheck = true;
	private Transform cachedTransform;
	private Vector3 startPosition;
	private Vector3 targetPosition;
	private float interpolator;
	private UIPanel panel;

	
	void Awake() {
		cachedTransform = transform;
		targetPosition = cachedTransform.localPosition;
		
		Transform child = cachedTransform.GetChild(0);
		panel = child.GetComponent<UIPanel>();
		// The start point is 1.5 screen heights or widths from the centre, and it is read once in
		// Awake, so later changes to direction have no effect.
		switch (direction) {
		case Direction.Top:
			startPosition = new Vector3(0, Screen.height * 1.5f, 0);
			break;
		case Direction.Bottom:
			startPosition = new Vector3(0, -Screen.height * 1.5f, 0);
			break;
		case Direction.Left:
			startPosition = new Vector3(-Screen.width * 1.5f, 0, 0);
			break;
		case Direction.Right:
			startPosition = new Vector3(Screen.width * 1.5f, 0, 0);
			break;
		}
	}
	
	void OnEnable() {
		interpolator = 0f;
		if (Application.isPlaying && panel != null) {
			panel.alpha = 0f;
		}
	}
	
	void Update() {
		if (panel != null) {
			// Alpha follows progress in a straight line, while position eases through SmoothStep.
			panel.alpha = interpolator;
		}
		
		if(vehicleCheck)
		{
			if(!GameManager.VehicleReady()) 
			{
				cachedTransform.localPosition = startPosition;
				return;
			}
		}
		
		if (interpolator != 1f) {
			// Adding deltaTime * 2 reaches 1 after 0.5 seconds, and clamping makes the != 1 check
			// stop the update.
			interpolator = Mathf.Clamp01(interpolator + Time.deltaTime * 2);
			cachedTransform.localPosition = Vector3.Lerp(startPosition, targetPosition, Mathf.SmoothStep(0f, 1f, interpolator));
		}
	}
}
