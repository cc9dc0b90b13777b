using UnityEngine;

/// <summary>
/// A wheel of a Vehicle: raycast suspension, tyre forces from Pacejka, brakes and its own spin.
/// The GameObject marks the top of the suspension; the wheel hangs below it by up to the axle's
/// suspension travel, and its ray leaves out the Ignore Raycast layer of bodies and triggers.
/// </summary>
public class Wheel : MonoBehaviour
{
	[ToolTip("Wheel radius in meters.")]
	public float radius = 0.4f;
	[ToolTip("Wheel mass in kg, used for the wheel's own inertia.")]
	public float mass = 50.0f;
	[ToolTip("Grip of the road under the wheel (see GripType).")]
	public float grip = GripType.Tarmac;
	[ToolTip("Rolling friction of the road under the wheel (see RollingFrictionType).")]
	public float rollingFrictionCoefficient = RollingFrictionType.Tarmac;

	[System.NonSerialized] public Axle owningAxle;
	[System.NonSerialized] public WheelType type;
	[System.NonSerialized] public bool isPowered;

	[System.NonSerialized] public float brakeFrictionTorque;
	[System.NonSerialized] public float handbrakeFrictionTorque;
	[System.NonSerialized] public float brakeInput;
	[System.NonSerialized] public float handbrakeInput;
	[System.NonSerialized] public float steeringInput;
	[System.NonSerialized] public float antiRollBarForce;

	[System.NonSerialized] public float angularVelocity;
	[System.NonSerialized] public float wheelImpulse;
	[System.NonSerialized] public float wheelInertia;
	[System.NonSerialized] public float drivetrainInertia;
	[System.NonSerialized] public float lockingTorqueImpulse;

	[System.NonSerialized] public float slipRatio;
	[System.NonSerialized] public float slipIdealRatio;
	[System.NonSerialized] public float forwardSlip;
	[System.NonSerialized] public float sidewaysSlip;
	[System.NonSerialized] public float sidewaysVelocity;
	[System.NonSerialized] public float compression;
	[System.NonSerialized] public float normalForce;
	[System.NonSerialized] public bool isGrounded;

	// Below this speed (m/s) slip is measured against it, so slip stays finite at a standstill.
	const float minSlipVelocity = 1.0f;

	Vehicle vehicle;
	Rigidbody body;
	Transform wheelTransform;
	Quaternion restRotation;
	int wheelCount;

	void Awake()
	{
		wheelTransform = transform;
		restRotation = wheelTransform.localRotation;
		wheelInertia = 0.5f * mass * radius * radius;
		for (Transform t = wheelTransform.parent; t != null && vehicle == null; t = t.parent) {
			vehicle = t.GetComponent<Vehicle>();
		}
	}

	void Start()
	{
		body = vehicle.rigidbody;
		wheelCount = vehicle.GetComponentsInChildren<Wheel>(true).Length;
	}

	void FixedUpdate()
	{
		if (owningAxle == null) return;
		float dt = Time.deltaTime;
		float inertia = wheelInertia + drivetrainInertia;

		// steering
		wheelTransform.localRotation = restRotation * Quaternion.AngleAxis(steeringInput * owningAxle.maxSteeringAngle, Vector3.up);

		// drivetrain locking between the powered wheels
		angularVelocity += lockingTorqueImpulse / inertia;
		// A powered wheel only reports its impulses: the Vehicle's drivetrain turns them into its
		// spin on the next step, with the inertia of the whole drivetrain.
		float spin = angularVelocity;

		// brakes and rolling friction hold the wheel up to their torque
		float frictionTorque = brakeInput * brakeFrictionTorque + handbrakeInput * handbrakeFrictionTorque;
		float lastCompression = compression;
		Vector3 up = wheelTransform.up;
		RaycastHit hit;
		isGrounded = Physics.Raycast(wheelTransform.position, -up, out hit, owningAxle.suspensionTravel + radius, ~(1 << Layers.IgnoreRaycasts));
		if (!isGrounded) {
			compression = 0.0f;
			normalForce = 0.0f;
			slipRatio = forwardSlip = sidewaysSlip = sidewaysVelocity = 0.0f;
			wheelImpulse = Brake(frictionTorque, inertia, dt);
			if (isPowered) angularVelocity = spin;
			return;
		}
		frictionTorque += rollingFrictionCoefficient * normalForce * radius;

		// suspension: spring, bump and rebound damping (faster past transitionDamperVelocity), anti-roll bar
		compression = Mathf.Clamp(owningAxle.suspensionTravel + radius - hit.distance, 0.0f, owningAxle.suspensionTravel);
		float compressionVelocity = (compression - lastCompression) / dt;
		float damperRate;
		if (compressionVelocity > 0.0f) {
			damperRate = owningAxle.suspensionBumpRate * (compressionVelocity > vehicle.transitionDamperVelocity ? owningAxle.suspensionFastBumpFactor : 1.0f);
		}
		else {
			damperRate = owningAxle.suspensionReboundRate * (-compressionVelocity > vehicle.transitionDamperVelocity ? owningAxle.suspensionFastReboundFactor : 1.0f);
		}
		normalForce = Mathf.Max(0.0f, (compression * owningAxle.suspensionStiffness + compressionVelocity * damperRate) * vehicle.fixedTimeStep + antiRollBarForce);
		Vector3 point = hit.point;
		body.AddForceAtPosition(hit.normal * normalForce, point);

		// tyre frame on the road
		Vector3 forward = Vector3.Cross(wheelTransform.right, hit.normal).normalized;
		Vector3 right = Vector3.Cross(hit.normal, forward);
		Vector3 velocity = body.GetPointVelocity(point);
		float longitudinalVelocity = Vector3.Dot(velocity, forward);
		sidewaysVelocity = Vector3.Dot(velocity, right);
		float load = normalForce * 0.001f;
		float slipVelocity = Mathf.Max(Mathf.Abs(longitudinalVelocity), minSlipVelocity);

		float idealSlipAngle;
		Pacejka.GetIdealSlip(load, out slipIdealRatio, out idealSlipAngle);

		// brake first: a held wheel stands against the road like the ground itself
		wheelImpulse = Brake(frictionTorque, inertia, dt);
		bool held = angularVelocity == 0.0f && frictionTorque > 0.0f;

		// longitudinal force, never more than what brings wheel and road to the same speed this step
		float slip = angularVelocity * radius - longitudinalVelocity;
		slipRatio = slip / slipVelocity;
		float longitudinalForce = Mathf.Abs(Pacejka.CalculateLongitudinalForce(load, slipRatio, grip));
		float massShare = body.mass / wheelCount;
		float stopForce = held ? Mathf.Abs(slip) * massShare / dt : Mathf.Abs(slip) / (dt * (radius * radius / inertia + 1.0f / massShare));
		longitudinalForce = Mathf.Min(longitudinalForce, stopForce) * Mathf.Sign(slip);
		if (slip == 0.0f) longitudinalForce = 0.0f;
		if (!held || Mathf.Abs(longitudinalForce) * radius > frictionTorque) {
			angularVelocity -= longitudinalForce * radius * dt / inertia;
			wheelImpulse -= longitudinalForce * radius * dt;
		}

		// lateral force against the sideways slide, never more than what stops it this step
		float slipAngle = Mathf.Atan(sidewaysVelocity / slipVelocity) * Mathf.Rad2Deg;
		float lateralForce = Mathf.Abs(Pacejka.CalculateLateralForce(load, slipAngle, grip, 0.0f, Mathf.Abs(longitudinalVelocity))) * vehicle.factor;
		lateralForce = -Mathf.Min(lateralForce, Mathf.Abs(sidewaysVelocity) * MassShare(point, right) / dt) * Mathf.Sign(sidewaysVelocity);

		forwardSlip = slipIdealRatio != 0.0f ? slipRatio / slipIdealRatio : 0.0f;
		sidewaysSlip = idealSlipAngle != 0.0f ? slipAngle / idealSlipAngle : 0.0f;

		body.AddForceAtPosition(forward * longitudinalForce + right * lateralForce, point);
		if (isPowered) angularVelocity = spin;
	}

	/// <summary>
	/// This wheel's share of the body's mass as felt sideways at the contact point: the body both
	/// moves and rolls under a push there, so together the wheels stop a slide in one step without
	/// rocking the body from side to side.
	/// </summary>
	float MassShare(Vector3 point, Vector3 direction)
	{
		Vector3 arm = Quaternion.Inverse(body.rotation) * Vector3.Cross(point - body.worldCenterOfMass, direction);
		Vector3 inertia = body.inertiaTensor;
		float turn = arm.x * arm.x / inertia.x + arm.y * arm.y / inertia.y + arm.z * arm.z / inertia.z;
		return 1.0f / (1.0f / body.mass + turn) / wheelCount;
	}

	/// <summary>
	/// Slows the wheel by the friction torque without turning it backwards; returns the impulse.
	/// </summary>
	float Brake(float frictionTorque, float inertia, float dt)
	{
		if (frictionTorque * dt >= Mathf.Abs(angularVelocity) * inertia) {
			float stopImpulse = -angularVelocity * inertia;
			angularVelocity = 0.0f;
			return stopImpulse;
		}
		float impulse = frictionTorque * dt * -Mathf.Sign(angularVelocity);
		angularVelocity += impulse / inertia;
		return impulse;
	}
}
