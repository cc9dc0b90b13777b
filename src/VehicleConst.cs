/*
 * Conversion factors: 1 rad/s is about 9.55 rpm, and 1 kW is 1.359 CV.
 */
using UnityEngine;

internal static class VehicleConst
{
    public	const float kAngularVelocityToRpm = 60 / (Mathf.PI * 2);
    public	const float kRpmToAngularVelocity = (Mathf.PI * 2) / 60;
    
	public	const float kKwToCv = 1.359f;
	public	const float kCvToKw = 0.7358f;
}
