/*
 * Computes the angular impulse the clutch passes in one frame: the impulse that brings engine and
 * drive side to a common speed, limited by the torque the clutch can hold.
 */
using UnityEngine;

public class Clutch {
	public float position;
	public float maxTorque;
	public float speedDiff;
	public bool engaging = true;
	
	public float GetDragImpulse(float engineSpeed, float driveSpeed, float engineInertia,
			float totalInertia, float ratio, float wheelImpulse, float engineTorqueImpulse) {
		float a = totalInertia / (ratio * ratio);
		float b = position * maxTorque * Time.deltaTime;
		
		speedDiff = engineSpeed - driveSpeed;
		float c = engineInertia * a * speedDiff;
		float d = engineInertia * (wheelImpulse / ratio);
		float e = a * engineTorqueImpulse;
		
		float impulse = (c - d + e) / (engineInertia + a);
		// Limit example: position 0.5, maxTorque 400, deltaTime 0.02 give b = 4; position 0 allows
		// no impulse.
		impulse = Mathf.Clamp(impulse, -b, b);
		
		return impulse;
	}
}
