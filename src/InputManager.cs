/*
 * Turns pointer input from UICamera's custom-input hook into camera events. One moving finger or
 * mouse rotates, a still one clicks, and two moving fingers pinch to zoom. It subscribes only
 * while enabled and ignores all input unless both the zoom and rotate events have listeners.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public delegate void CameraZoomHandler(float zoom);
    public delegate void CameraRotateHandler(float azm, float alt);
    public delegate void CameraClickHandler(Vector2 position);
    
    public static event CameraZoomHandler onCameraZoom;
    public static event CameraRotateHandler onCameraRotate;
    public static event CameraClickHandler onCameraClick;

    /// <summary>
    /// Reused on each call; only the first count entries come from the current call.
    /// </summary>
    UICamera.MouseOrTouch[] touches = new UICamera.MouseOrTouch[2];
    
    void OnEnable()
    {
        UICamera.onCustomInput += OnCustomInput;
    }

    void OnDisable()
    {
        UICamera.onCustomInput -= OnCustomInput;
    }

	void OnCustomInput()
	{
        if (onCameraZoom == null || onCameraRotate == null) {
            return;
        }

        int count = 0;
        // Scans touch slots 0 to 2 and keeps the first two that are active and have no pressed
        // object.
        for (int index = 0; index < 3; index++) {
            UICamera.MouseOrTouch touch = UICamera.GetTouch(index);
            if (touch.id != -1 && touch.pressed == null) {
                touches[count++] = touch;
                if (count == 2) {
                    break;
                }
            }
        }

        if (count == 1) {
            UICamera.MouseOrTouch touch = touches[0];
            if (touch.delta.sqrMagnitude > 0.01f) {
                
                float azm = 0;
                float alt = 0;

                Vector2 delta = touch.delta;
                // Deltas are scaled so a full screen width counts as 1000 and a full height as
                // 500, whatever the resolution.
                delta.x = delta.x / Screen.width * 1000.0f;
                delta.y = delta.y / Screen.height * 500.0f;

                // Only the dominant axis turns the camera. Example: width 1000, delta.x 10 and
                // deltaTime 0.02 give azimuth 4. Azimuth is clamped to ±10, altitude is not.
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
                    azm = Mathf.Clamp(delta.x * 20.0f * Time.deltaTime, -10, 10);
                } else {
                    alt = delta.y * 20.0f * Time.deltaTime;
                }

                onCameraRotate(azm, alt);

            } else {

                // A touch held still fires a click on every call while it stays still.
                if (onCameraClick != null) {
                    onCameraClick(touch.position);
                }
            }

        } else if (count == 2) {
            UICamera.MouseOrTouch touch1 = touches[0];
            if (touch1.delta.sqrMagnitude > 0.01f) {
                UICamera.MouseOrTouch touch2 = touches[1];
                if (touch2.delta.sqrMagnitude > 0.01f) {

                    Vector2 position1 = touch1.position;
                    Vector2 position2 = touch2.position;
                    Vector2 currentSpan = position1 - position2;
                    // Previous positions are rebuilt by subtracting this frame's deltas; both
                    // touches must move for a zoom.
                    Vector2 previousSpan = (position1 - touch1.delta) - (position2 - touch2.delta);
                    
                    currentSpan.x = currentSpan.x / Screen.width;
                    currentSpan.y = currentSpan.y / Screen.height;

			        previousSpan.x = previousSpan.x / Screen.width;
			        previousSpan.y = previousSpan.y / Screen.height;

			        float delta = currentSpan.sqrMagnitude - previousSpan.sqrMagnitude;
			        float absDelta = Mathf.Abs(delta);

			        if (absDelta > 0) {
				        // Spreading the fingers gives a negative zoom. Example: a squared-span
				        // growth of 0.01 at deltaTime 0.02 gives 0.1 / 0.02 × 0.05 = 0.25, so the
				        // zoom is -0.25.
				        float zoom = -(Mathf.Sqrt(absDelta) / Time.deltaTime * Mathf.Sign(delta) * 0.05f);
                        onCameraZoom(zoom);
			        }
                }
            }
        }
	}
}
