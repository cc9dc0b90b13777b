/*
 * Stores the settings of one vehicle axle: its two wheels, whether they are driven, the steering
 * limit, and suspension, anti-roll and brake values shared by both sides. It has no methods; it
 * only holds values.
 */
using UnityEngine;
using System;

/// <summary>
/// Serializable lets Unity save these fields and show them as a nested block inside a component
/// that has an Axle field.
/// </summary>
[System.Serializable]
public class Axle {
	[ToolTip("Left wheel (GameObject with wheel.cs script) of the axle.")]
	public Wheel leftWheel;
	
	[ToolTip("Right wheel (GameObject with wheel.cs script) of the axle.")]
	public Wheel rightWheel;
	
	[ToolTip("If checked, axle wheels are powered.")]
	public bool powered;
	
	[Range(-60, 60, "Max steering angle (in degrees) for the wheels of this axle. Typical value is 33. ")]
	public float maxSteeringAngle;
	
	/// <summary>
	/// Excluded from serialization, so this array is neither saved nor shown in the Inspector, and
	/// it stays null until some code assigns it.
	/// </summary>
	[NonSerialized]
	public Wheel[] wheels;
	
	[ToolTip("Suspension travel (in meters) for both left and right wheel suspension (symmetrical setting). typical values are 0.2 for a sport car, 0.4 for an offroad vehicle.")]
	public float suspensionTravel = 0.2f;
	
	[ToolTip("Suspension stiffness rate (in Newton per meters) for both left and right wheel suspension (symmetrical setting). Typical values are 40000 for a sport car, 20000 for a city car and 80000 for an heavier vehicle. ")]
	public float suspensionStiffness = 20000f;
	
	[ToolTip("Suspension damping rate when the suspension is compressing (bump) (in Newton sec per meters) for both left and right wheel suspension (symmetrical setting). Typical values are 4000 for a sport car, 2000 for a city car and 8000 for an heavier vehicle.")]
	public float suspensionBumpRate = 4000f;
	
	[ToolTip("Suspension damping rate when the suspension is extending (rebound) (in Newton sec per meters) for both left and right wheel suspension (symmetrical setting). Typical values are 4000 for a sport car, 2000 for a city car and 8000 for an heavier vehicle.")]
	public float suspensionReboundRate = 4000f;
	
	[ToolTip("Multiplier factor used when compression velocity is higher than a specific value (transitionDamperVelo, for UnityCar this value is fixed to 0.3 m/s). So if compression velocity is higher than 0.3 m/s, bump rate is multiplied by this factor. Typical values for a sport car is 0.3, for an off road car 1.")]
	public float suspensionFastBumpFactor = 1f;
	
	[ToolTip("Multiplier factor used when extension velocity is higher than a specific value (transitionDamperVelo, for UnityCar this value is fixed to 0.3 m/s). So if extension velocity is higher than 0.3 m/s, rebound rate is multiplied by this factor. Typical values for a sport car is 0.3, for an off road car 1.")]
	public float suspensionFastReboundFactor = 1f;
	
	[ToolTip("Anti roll bar rate (in Newton per meters) of this axle. Used to avoid rolling in curves. Typical values 10000 for a street car, 40000 for a race car.")]
	public float antiRollBarRate = 10000f;
	
	[ToolTip("Brake friction torque (in Newton meters) for the wheels of this axle. Typical values are 1000 for a city car, 1500 for a sport car. ")]
	public float brakeFrictionTorque = 1500f;
	
	[ToolTip("Handbrake friction torque (in Newton meters) for the wheels of this axle. Typical values are 1000 for a city car, 1500 for a sport car.")]
	public float handbrakeFrictionTorque = 1000f;
}
