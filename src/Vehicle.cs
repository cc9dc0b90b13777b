using UnityEngine;
using System;

    /// <summary>
    /// Drives a car built on this Rigidbody. Awake finds and groups the wheels, Start derives the
    /// engine and gearbox values, Update reads input and drives the sound, and FixedUpdate runs
    /// suspension links, drivetrain and driver aids in that order.
    /// </summary>
    [RequireComponent (typeof (Rigidbody))]
	public class Vehicle : MonoBehaviour
	{
		/// <summary>
		/// Bit flags, so several states can be held at once in vehicleFlags; each value must stay a
		/// distinct power of two.
		/// </summary>
		[Flags]
		enum VehicleFlags
		{
			None						= 0,
			EngineStarted				= 1,
			EngineStarting				= 2,
            DriveLocked					= 4
		}

		//PUBLIC _________________________________________________________________________________________
		[ToolTip("This parameter represents car's center of mass. This is a GameObject which marks the car's center of gravity. Cars with a higher Center Of Mass (COG) tend to tilt more in corners. The further the COG is towards the rear of the car, the more the car tends to oversteer (the car turns (steers) more than the amount commanded by the driver). The further the COG is towards the front of the car, the more the car tends to understeer (the car turns (steers) less than the amount commanded by the driver). If this is not set, the center of mass is calculated from the colliders.")]
		public Transform centerOfMass;

        /// <summary>
        /// Worked example: 0.6 gives the front wheels min(0.6, 0.5) * 2 = 100% and the rear wheels
        /// min(0.4, 0.5) * 2 = 80% of their axle torque. Values are clamped to 0..1 in
        /// StartVehicle.
        /// </summary>
        [ToolTip("This parameter modifies car's brakes torque repartition. A value of 0.5 means that the 100% of front brakes and 100% of rear brakes torque is used. A value higher than 0.5 means that 100% of front brakes torque is used and a lower part of the rear brakes (for example 0.6 means 100% front and 80% rear). A value lower than 0.5 means that 100% of rear brakes torque is used and a lower part of the front brakes (for example 0.4 means 100% rear and 80% front). Typically front brake are stronger than rear brakes. Typical value for a sport car is 0.65. ")]
		public float frontRearBrakeRepartition	= 0.5f;
		[ToolTip("This parameter modifies car's handbrake torque repartition. A value of 0.5 means that 100% of handbrake torque is used for both front and rear wheels. A value higher than 0.5 means that 100% of handbrake torque is used for front wheels and a lower part for the rear wheels (for example 0.6 means 100% front and 80% rear). A value lower than 0.5 means that that 100% of handbrake torque is used for rear wheels and a lower part for the front wheels (for example 0.4 means 100% rear and 80% front). Typically handbrake is applied only on rear wheels. Typical value is 0.")]
		public float frontRearHandBrakeRepartition	= 0.5f;

		public Axle frontAxle 						= new Axle();
		public Axle[] centerAxles					= new Axle[0];
		public Axle rearAxle 						= new Axle();

		[ToolTip("When vehicle speed becomes greater then max Speed limiter kichs on and cuts off the throttle.")]
		public float vehicleMaxSpeed				= 80.0f;
		[ToolTip("When vehicle backward speed becomes greater then max Speed limiter kichs on and cuts off the throttle.")]
		public float vehicleMaxBackwardSpeed		= 15.0f;

        [ToolTip("Represents the max power (in HP) produced by the engine. Typical value for a medium car is 150 HP, for a powerful car is 450 HP.")]
		public float engineMaxPower 				= 210.0f;
		[Range(500.0f, 10000.0f, "Represents the RPM (Revs Per Minute) at which the max Power is produced. Typical values are in the range 5000 – 9000 RPM. Should be lower or equal than max RPM.")]
		public float engineMaxPowerRPM 				= 4000.0f;
        [ToolTip("Represents the max torque(in Nm) produced by the engine. Typical value for a medium car is 200 Nm, for a powerful car is 500 Nm.")]
		public float engineMaxTorque				= 360.0f;
		[Range(500.0f, 10000.0f, "Represents the RPM (Revs Per Minute) at which the max Torque is produced. Typical values are in the range 2000 – 5000 RPM. Should be lower or equal than max RPM.")]
		public float engineMaxTorqueRPM				= 2500.0f;
		[Range(500.0f, 10000.0f, "Idle RPM (Revs Per Minute). Typical values are in the range 500 - 1500 RPM.")]
		public float engineMinRPM 					= 1000.0f;
		[Range(500.0f, 10000.0f, "Maximum RPM (Revs Per Minute) for the engine to work (when revLimiter is enabled). Typical values are in the range 6000 - 10000 RPM. Should be higher or equal than max Power RPM.")]
		public float engineMaxRPM 					= 5000.0f;

        [ToolTip("If checked, when RPM becomes equal or greater than max RPM rev limiter kicks in and cuts off the throttle for rev Limiter Time seconds.")]
		public bool engineRevLimiter				= false;

        [ToolTip("This value slows down engine revving up. The higher the engine inertia, the slower the engine revs up. (kg*m^2).")]
		public float engineInertia					= 0.3f;
		[ToolTip("Causes the engine to slow down and cause engine braking. The higher this value, the quicker the engine is slowed down. Typical value is 0.25. Important: as in real life, Engine Friction Factor causes power loss. With a value of 0.25 the power loss is about 23% (typical real life value).")]
		public float engineFrictionFactor 			= 0.25f;
        [ToolTip("The inertia of the drivetrain. It works in a similar way of the engine inertia, and it adds a further inertia to the system.")]
        public float drivetrainInertia				= 0.02f;

		[ToolTip("Represents the number and the ratio of the gears. The size value represents the numbers of the gears (included neutral and reverse). The value of each element represents the ratio, that is the length of that gear. The smaller the value, the longer the gear. The first element should be reverse (so its value should be negative), the second element should neutral (so its value should be zero), the third element should first gear and so on. Anyway you can use as many reverse and as many forward gear, provided that in the middle there is a neutral gear (that is with value zero).")]
        public float[] gearRatios					= new float[] {-2.00f, 0.00f, 2.00f, 1.80f, 1.40f, 1.00f, 0.71f};
		[ToolTip("Ratio of all gears. So if you want to make all gears longer, just decrease this value, if you want to make all gears shorter, increase this value. Typical values are 3.5 for a medium car and 6.0 for a powerful car.")]
		public float finalDriveRatio				= 2.5f;

		[ToolTip("If checked, gears are shifted automatically.")]
		public bool shiftAutomatic					= true;

		[ToolTip("If checked, shift from first gear to reverse is done automatically.")]
		public bool shiftAutoReverse				= true;

        [Range(500.0f, 10000.0f, "Represents the RPM (Revs Per Minute) at which the automatic transmission shifts to the next gear. Works only if Automatic is checked. Should be lower than max. RPM.")]
        public float shiftUpRPM 					= 0.0f;
        [Range(500.0f, 10000.0f, "Represents the RPM (Revs Per Minute) at which the automatic transmission shifts to the previous gear. Works only if Automatic is checked. Should be higher than minRPM.")]
		public float shiftDownRPM					= 2000.0f;
        [ToolTip("Represents how much time the automatic transmission takes to change gears (in seconds).Typical values are in the range of 0.2 – 0.8 seconds. Sports cars have lower values than offroad cars.")]
		public float shiftTime						= 0.5f;

		[Range(500.0f, 10000.0f, "Represents the RPM (Revs Per Minute) at which the clutch starts engaging (that is the clutch starts connecting the engine to the wheel). Should be higher than the minRPM and lower than DisengageRPM.")]
		public float clutchEngageRPM				= 1500.0f;
		[Range(500.0f, 10000.0f, "Represents the RPM (Revs Per Minute) at which the clutch starts disengaging (that is the clutch starts disconnecting the engine from the wheel) when the RPM is too low for the current gear. Should be higher than the minRPM and higher than EngageRPM.")]
		public float clutchDisengageRPM				= 1000.0f;

		[ToolTip("If checked steer, throttle and brakes inputs are smoothed using the next parameters (useful with digital input like keyboard). Otherwise, inputs are used without any modification.")]
		public bool smoothInput						= true;

		[ToolTip("If checked, Traction control is enabled. Traction control prevents wheels spinning while accelerating.")]
		public bool tractionControl					= true;

		[ToolTip("If checked, Anti Lock System is enabled. ABS prevents wheels locking while braking.ABS Threshold. This value sets the threshold for the ABS. Set to zero, ABS is triggered as soon as the wheels start locking. Set to a negative value, ABS is triggered before wheels start locking. Set to a positive value, ABS is triggered after wheels start locking. This is a percentage value in the sense that a value of +0.1 or -0.1 means 10% more or less the maximum traction value.")]
		public bool antiLockSystem					= true;

		[ToolTip("If checked, Stability Control is enabled. This component tries to detect and minimize skids applying braking to individual wheel, such as the outer front to counter oversteer or the inner rear to counter understeer.")]
		public bool stabilityControl				= true;

		[Range(0.0f, 1.0f, "Overall engine sound volume.")]
		public float soundEngineVolume				= 1.0f;
		public float soundRpmMax					= 1500;
		public float soundRpmReference				= 1000.0f;
		public float soundRpmMinVolume				= 0.5f;
		public float soundTrottleVolume				= 0.5f;

		//_______________________________________________________________________________________________
		[NonSerialized] public float factor							= 1.0f;
		[NonSerialized] public float transitionDamperVelocity		= 0.3f;
		[NonSerialized] public float frontRearWeightRepartition		= 0.5f;
		/// <summary>
		/// Base rate is 50 fixed steps per second. At 100 steps per second fixedTimeStep is 2 and
		/// this value is 0.5.
		/// </summary>
		[NonSerialized] public float inverseFixedTimeStep			= 1.0f;
		[NonSerialized] public float fixedTimeStep					= 1.0f;

		//PRIVATE _______________________________________________________________________________________
		private const float engineRevLimiterTime					= 0.1f;
        private const bool clutchAutomatic							= true;
		/// <summary>
		/// Throttle and brake smoothing uses its inverse (10 per second), so the full 0..1 range is
		/// crossed in 0.1 s.
		/// </summary>
		private const float smoothTime 								= 0.1f; 
		private const float throttleMaxInReverse 					= 1.0f; 
		private const float steerTime 								= 0.25f;
        private const float steerReleaseTime 						= 0.5f;
		private const float steerVelocityTime 						= 0.05f;
		private const float steerVelocityReleaseTime 				= 0.01f;
		private const float tractionControlAllowedSlip				= 0.0f;
		private const float tractionControlMinVelocity				= 20.0f;
		private const float antiLockSystemAllowedSlip				= 0.0f;
		private const float antiLockSystemMinVelocity				= 20.0f;
		private const float stabilityControlStrength				= 2.0f;
		private const float stabilityControlMinVelocity				= 35.0f;
		private const float differentialLockCoefficient				= 80.0f;

		/// <summary>
		/// Start time of the auto-shift lockout that shiftCanAgain waits on.
		/// </summary>
		private float shiftDelay 									= -1.0f;
		/// <summary>
		/// Zero marks that no timed shift is in progress. It is reset every drivetrain step while
		/// no gear change is running.
		/// </summary>
		private float shiftLastTime 								= -1.0f;
		private bool  shiftCanAgain 								= true;
		private float soundRpm;
		private float impactTime;

		public AudioClip soundStartClip;
		private AudioSource soundStartSource;

		public AudioClip soundRpmClip;
		private AudioSource soundRpmSource;

		public AudioClip soundTrottleClip;
		private AudioSource soundTrottleSource;

		public AudioClip soundReverseClip;
		private AudioSource soundReverseSource;

		private Wheel[] wheels;
		private Wheel[] poweredWheels;

		private Transform vehicleTransform;
		private Rigidbody vehicleBody;
		
		private float centerOfMassLocalZPosition;
		private float localVelocity;
		private float absoluteLocalVelocity;

		private float revLimiterTime;
		private bool revLimiterTriggered;
		private bool revLimiterReleased;
		
		private float idleMinThrottle;
		private float idleThrottle;

		private float engineAngularVelocity;
		private float engineMaxAngularVelocity;
		private float engineMinAngularVelocity;
		private float inverseMaxPowerVelocity;
		private float maxTorque;
		private float drivetrainFraction;
		private float differentialSpeed;

		[NonSerialized] public Clutch clutch;
		[NonSerialized] public float finalRatio;

		private bool shiftImmediately;
		private int gearCurrent						= 1;
		private float currentRpm;
		[NonSerialized] public float loadRpm;

		private int gearFirst;
		private int gearNeutral;
		private int gearReverse;
		private int gearNext;
		private bool gearChanging;
		
		private VehicleFlags vehicleFlags			= VehicleFlags.None;
		
		private float inverseSmoothTime;
		private float steeringSmooth;
		private float steerInput;

		private bool reverseMode;
		private float reverseModeTime;
		private float brakeSmooth;
		private float brakeInput;
		private float brakeValue;
		private float handbrakeInput;
		private float throttleInput;
		private float throttleValue;
		private float throttleSmooth;
		//________________________________________________________________________________________________

		//PROPERTIES_____________________________________________________________________________________
		public bool driveLocked {
			get {
				// True when the DriveLocked bit is set. While locked, automatic reverse handling
				// forces full brake and no throttle.
				return !((this.vehicleFlags & VehicleFlags.DriveLocked) == 0);
			}
			set {
				if (value)
					this.vehicleFlags |= VehicleFlags.DriveLocked;
				else
					this.vehicleFlags &= ~VehicleFlags.DriveLocked;
			}
		}

		public float velocity {
			get {
				return this.localVelocity;
			}
		}

		public float absoluteVelocity {
			get {
				return this.absoluteLocalVelocity;
			}
		}

		public bool engineStarted {
			get {
				return !((this.vehicleFlags & VehicleFlags.EngineStarted) == 0);
			}
		}

		public bool engineStarting {
			get {
				return !((this.vehicleFlags & VehicleFlags.EngineStarting) == 0);
			}
		}
		//_______________________________________________________________________________________________
		
		//UNITY_CALLBACKS________________________________________________________________________________
		private void Awake ()
		{
			this.AwakeVehicle ();
			this.AwakeDrivetrain ();
			this.AwakeSound ();
		}

		private void Start ()
		{
			this.StartVehicle ();
			this.StartDrivetrain ();
			this.StartInput ();
		}

		private void Update ()
		{
			this.UpdateInput ();
			this.UpdateSound ();
		}

		private void FixedUpdate ()
		{
			this.FixedUpdateVehicle ();
			this.FixedUpdateDrivetrain ();
			this.FixedUpdateInput ();
		}
		
		private void OnCollisionEnter (Collision collision)
		{
			// Collision sounds are limited to one per second. The timestamp only moves when the
			// sound actually played, so a refused play does not start a new wait.
			if (Time.time - this.impactTime >= 1.0f) {
				if (GameManager.PlayCollisionSound (collision.contacts[0].point))
					this.impactTime = Time.time;
			}
		}
		//_______________________________________________________________________________________________

		//VEHICLE_METHODS________________________________________________________________________________
		private void AwakeVehicle ()
		{
			// check fixed timestep to calculate a factor used by the suspension solver (50 fixed updates per seconds is the base, a double fixed updates per second makes the springs twice stronger)
			this.fixedTimeStep = 0.02f / Time.fixedDeltaTime;
			
			// calculate a cached inverse for usage in the fixed update cycle
			this.inverseFixedTimeStep = 1.0f / this.fixedTimeStep;
			
			// save references to the attached rigidbody to optimze access because the links are fixed all the time
			this.vehicleBody = this.rigidbody;
			// Drag is zeroed, so only wheel and engine forces slow the body. Interpolation smooths
			// rendering between fixed steps.
			this.vehicleBody.drag = 0.0f;
			this.vehicleBody.angularDrag = 0.0f;
			this.vehicleBody.interpolation = RigidbodyInterpolation.Interpolate;
			
			this.vehicleTransform = this.transform;
			
			// Falls back to a child named "COM". Without either, StartVehicle keeps the center of
			// mass that the rigidbody calculates from the colliders.
			if (this.centerOfMass == null)
				this.centerOfMass = this.vehicleTransform.FindChild ("COM");
			
			// find wheels and initialize them with vehicle defaults
			Transform wheel;
			if (this.frontAxle.leftWheel == null) {
				wheel = this.vehicleTransform.FindChild ("Wheel-FL");
				if (wheel != null)
					this.frontAxle.leftWheel = wheel.GetComponent<Wheel> ();
			}
			if (this.frontAxle.rightWheel == null) {
				wheel = this.vehicleTransform.FindChild ("Wheel-FR");
				if (wheel != null)
					this.frontAxle.rightWheel = wheel.GetComponent<Wheel> ();
			}
			if (this.rearAxle.leftWheel == null) {
				wheel = this.vehicleTransform.FindChild ("Wheel-RL");
				if (wheel != null)
					this.rearAxle.leftWheel = wheel.GetComponent<Wheel> ();
			}
			if (this.rearAxle.rightWheel == null) {
				wheel = this.vehicleTransform.FindChild ("Wheel-RR");
				if (wheel != null)
					this.rearAxle.rightWheel = wheel.GetComponent<Wheel> ();
			}
			// The wheels are gathered in two passes. This first pass counts the wheels and marks
			// them powered and typed; the second fills the arrays. Both passes must visit the
			// axles in the same order (front left, front right, rear left, rear right, then center
			// axles), or the counts and the filled slots will not match.
			int wheelCount = 0;
			int poweredWheelCount = 0;
			int leftRightWheelCount = 0;
			if (this.frontAxle.leftWheel) {
				if (this.frontAxle.powered) {
					this.frontAxle.leftWheel.isPowered = true;
					poweredWheelCount ++;
				}
				this.frontAxle.leftWheel.type = WheelType.Front;
				wheelCount ++;
				leftRightWheelCount ++;
			}
			if (this.frontAxle.rightWheel) {
				if (this.frontAxle.powered) {
					this.frontAxle.rightWheel.isPowered = true;
					poweredWheelCount ++;
				}
				this.frontAxle.rightWheel.type = WheelType.Front;
				wheelCount ++;
				leftRightWheelCount ++;
			}
			this.frontAxle.wheels = new Wheel[leftRightWheelCount];
			// Reset so the rear axle's own array length is counted from zero.
			leftRightWheelCount = 0;
			if (this.rearAxle.leftWheel) {
				if (this.rearAxle.powered) {
					this.rearAxle.leftWheel.isPowered = true;
					poweredWheelCount ++;
				}
				this.rearAxle.leftWheel.type = WheelType.Rear;
				wheelCount ++;
				leftRightWheelCount ++;
			}
			if (this.rearAxle.rightWheel) {
				if (this.rearAxle.powered) {
					this.rearAxle.rightWheel.isPowered = true;
					poweredWheelCount ++;
				}
				this.rearAxle.rightWheel.type = WheelType.Rear;
				wheelCount ++;
				leftRightWheelCount ++;
			}
			this.rearAxle.wheels = new Wheel[leftRightWheelCount];
			foreach (Axle axle in this.centerAxles) {
				leftRightWheelCount = 0;
				if (axle.leftWheel) {
					if (axle.powered) {
						axle.leftWheel.isPowered = true;
						poweredWheelCount ++;
					}
					axle.leftWheel.type = WheelType.Center;
					wheelCount ++;
					leftRightWheelCount ++;
				}
				if (axle.rightWheel) {
					if (axle.powered) {
						axle.rightWheel.isPowered = true;
						poweredWheelCount ++;
					}
					axle.rightWheel.type = WheelType.Center;
					wheelCount ++;
					leftRightWheelCount ++;
				}
				axle.wheels = new Wheel[leftRightWheelCount];
			}
			// The arrays are sized from the counts above, and the counters are rewound to serve as
			// write indices.
			this.poweredWheels = new Wheel[poweredWheelCount];
			poweredWheelCount= 0;
			this.wheels = new Wheel[wheelCount];
			wheelCount = 0;
			leftRightWheelCount = 0;
			if (this.frontAxle.leftWheel) {
				if (this.frontAxle.powered)
					this.poweredWheels[poweredWheelCount ++] = this.frontAxle.leftWheel;
				this.frontAxle.wheels[leftRightWheelCount ++] = this.frontAxle.leftWheel;
				this.wheels[wheelCount ++] = this.frontAxle.leftWheel;
			}
			if (this.frontAxle.rightWheel) {
				if (this.frontAxle.powered)
					this.poweredWheels[poweredWheelCount ++] = this.frontAxle.rightWheel;
				this.frontAxle.wheels[leftRightWheelCount ++] = this.frontAxle.rightWheel;
				this.wheels[wheelCount ++] = this.frontAxle.rightWheel;
			}
			// Per-axle index restarts. The shared wheels and poweredWheels indices keep running
			// across axles.
			leftRightWheelCount = 0;
			if (this.rearAxle.leftWheel) {
				if (this.rearAxle.powered)
					this.poweredWheels[poweredWheelCount ++] = this.rearAxle.leftWheel;
				this.rearAxle.wheels[leftRightWheelCount ++] = this.rearAxle.leftWheel;
				this.wheels[wheelCount ++] = this.rearAxle.leftWheel;
			}
			if (this.rearAxle.rightWheel) {
				if (this.rearAxle.powered)
					this.poweredWheels[poweredWheelCount ++] = this.rearAxle.rightWheel;
				this.rearAxle.wheels[leftRightWheelCount ++] = this.rearAxle.rightWheel;
				this.wheels[wheelCount ++] = this.rearAxle.rightWheel;
			}
			foreach (Axle axle in this.centerAxles) {
				leftRightWheelCount = 0;
				if (axle.leftWheel) {
					if (axle.powered)
						this.poweredWheels[poweredWheelCount ++] = axle.leftWheel;
					axle.wheels[leftRightWheelCount ++] = axle.leftWheel;
					this.wheels[wheelCount ++] = axle.leftWheel;
				}
				if (axle.rightWheel) {
					if (axle.powered)
						this.poweredWheels[poweredWheelCount ++] = axle.rightWheel;
					axle.wheels[leftRightWheelCount ++] = axle.rightWheel;
					this.wheels[wheelCount ++] = axle.rightWheel;
				}
			}
		}

		private void StartVehicle ()
		{
			// check if all wheels are assigned
			if (this.frontAxle.leftWheel == null)
				Debug.LogWarning ("Vehicle: front left wheel not assigned " + " (" + this.transform.name + ")");
			if (this.frontAxle.rightWheel == null)
				Debug.LogWarning ("Vehicle: front right wheel not assigned " + " (" + this.transform.name + ")");
			if (this.rearAxle.leftWheel == null)
				Debug.LogWarning ("Vehicle: rear left wheel not assigned " + " (" + this.transform.name + ")");
			if (this.rearAxle.rightWheel == null)
				Debug.LogWarning ("Vehicle: rear right wheel not assigned " + " (" + this.transform.name + ")");
			
			// set center of mass to rigidbody
			if (this.centerOfMass != null)
				this.rigidbody.centerOfMass = this.centerOfMass.localPosition;
			
			// cache local z position of center of mass for weight calculation
			this.centerOfMassLocalZPosition = this.rigidbody.centerOfMass.z;
			
			// brakes and handbrake
			// wheel brake frictions need to be set (we assume that the inspector values are meant as vehicle totals and ignore any initially set values on the individual wheels)
			this.frontRearBrakeRepartition = Mathf.Clamp01 (this.frontRearBrakeRepartition);
			this.frontRearHandBrakeRepartition = Mathf.Clamp01 (this.frontRearHandBrakeRepartition);
			// Worked example with repartition 0.4: front 0.4 * 2 = 80%, rear min(0.6, 0.5) * 2 =
			// 100%. At most one axle ever gets less than its full torque.
			foreach (Wheel wheel in this.frontAxle.wheels) {
				wheel.brakeFrictionTorque = this.frontAxle.brakeFrictionTorque * Mathf.Min (this.frontRearBrakeRepartition, 0.5f) * 2.0f; // never apply front brakes above 50% if rear brakes share is specified
				wheel.handbrakeFrictionTorque = this.frontAxle.handbrakeFrictionTorque * Mathf.Min (this.frontRearHandBrakeRepartition, 0.5f) * 2.0f; // never apply front handbrake above 50% if rear brakes share is specified
				wheel.owningAxle = this.frontAxle;
			}
			foreach (Wheel wheel in this.rearAxle.wheels) {
				wheel.brakeFrictionTorque = this.rearAxle.brakeFrictionTorque * Mathf.Min (1.0f - this.frontRearBrakeRepartition, 0.5f) * 2.0f; // never apply rear brakes above 50% if front brakes share is specified
				wheel.handbrakeFrictionTorque = this.rearAxle.handbrakeFrictionTorque * Mathf.Min (1.0f - this.frontRearHandBrakeRepartition, 0.5f) * 2.0f; // never apply rear handbrake above 50% if front brakes share is specified
				wheel.owningAxle = this.rearAxle;
			}
			foreach (Axle axle in this.centerAxles) {
				foreach (Wheel wheel in axle.wheels) {
					// Center axles take their full torque, with no front/rear repartition.
					wheel.brakeFrictionTorque = axle.brakeFrictionTorque;
					wheel.handbrakeFrictionTorque = axle.handbrakeFrictionTorque;
					wheel.owningAxle = axle;
				}
			}
		}

		private void FixedUpdateVehicle ()
		{
			// check fixed timestep to calculate a factor used by the suspension solver (50 fixed updates per seconds is the base, a double fixed updates per second makes the springs twice stronger)
			this.fixedTimeStep = 0.02f / Time.fixedDeltaTime;
			
			// calculate a cached inverse for usage in the fixed update cycle
			this.inverseFixedTimeStep = 1.0f / this.fixedTimeStep;
			
			// save velocities in local space, for outside access to vehicle speed and steering
			this.localVelocity = this.vehicleTransform.InverseTransformDirection (this.vehicleBody.velocity).z * 3.6f;
			this.absoluteLocalVelocity = Mathf.Abs (this.localVelocity);
			// Below 0.01 km/h the car counts as standing still. This keeps reverse and sound logic
			// from reacting to jitter.
			if (this.absoluteLocalVelocity < Vehicle.steerVelocityReleaseTime) {
				this.localVelocity = 0.0f;
				this.absoluteLocalVelocity = 0.0f;
			}
			
			// anti roll bars for each specified front axle (interlinked wheels)
			if (this.frontAxle.leftWheel != null && this.frontAxle.rightWheel != null) {
				// Anti-roll force is the compression difference times the bar rate, applied equal
				// and opposite, so the more compressed side is pushed back and the other pulled.
				// It only applies when both wheels exist.
				float frontAntiRollBarForce = (this.frontAxle.leftWheel.compression - this.frontAxle.rightWheel.compression) * this.frontAxle.antiRollBarRate;
				this.frontAxle.leftWheel.antiRollBarForce = frontAntiRollBarForce;
				this.frontAxle.rightWheel.antiRollBarForce = -frontAntiRollBarForce;
			}
			if (this.rearAxle.leftWheel != null && this.rearAxle.rightWheel != null) {
				float rearAntiRollBarForce = (this.rearAxle.leftWheel.compression - this.rearAxle.rightWheel.compression) * this.rearAxle.antiRollBarRate;
				this.rearAxle.leftWheel.antiRollBarForce = rearAntiRollBarForce;
				this.rearAxle.rightWheel.antiRollBarForce = -rearAntiRollBarForce;
			}
			foreach (Axle axle in this.centerAxles) {
				if (axle.leftWheel != null && axle.rightWheel != null) {
					float antiRollBarForce = (axle.leftWheel.compression - axle.rightWheel.compression) * axle.antiRollBarRate;
					axle.leftWheel.antiRollBarForce = antiRollBarForce;
					axle.rightWheel.antiRollBarForce = -antiRollBarForce;
				}
			}
			
			// calculate weight repartition from current normal forces of the wheels (sum of all wheels on the axle) the wheels at the rear add to the front (specified weight distribution) and vice versa (normalized)
			float frontWheelForces = 0.0f;
			float rearWheelForces = 0.0f;
			foreach (Wheel wheel in this.frontAxle.wheels) {
				frontWheelForces += wheel.normalForce;
			}
			// Each axle sum is halved. With two wheels per axle this gives a per-wheel average,
			// and the front/rear ratio is unchanged.
			frontWheelForces *= 0.5f;
			foreach (Wheel wheel in this.rearAxle.wheels) {
				rearWheelForces += wheel.normalForce;
			}
			rearWheelForces *= 0.5f;
			float totalWheelForces = frontWheelForces + rearWheelForces;
			// With no wheel loaded (airborne), the previous repartition is kept instead of
			// dividing by zero.
			if (totalWheelForces != 0.0f) {
				// Rounded to two decimals, for example 0.5312 becomes 0.53.
				this.frontRearWeightRepartition = Extension.Round (frontWheelForces / totalWheelForces, 2);
			}
			
			// COG compensation for steering helper
			float weightSteerTime = this.vehicleBody.mass * -Physics.gravity.y * Vehicle.steerTime; // calculate max "weight torque" in N for a given steerTime value (if the car would be steered for steerTime it would roll with vehicleRigidbody.mass in kg to a force of vehicleRigidbody.mass * -physics.gravity.y * steerTime)
			float frontCogWeight;
			float rearCogWeight;
			if (this.centerOfMassLocalZPosition > 0.0f) { // bigger surface at the front
				// Both branches use the same formula. A COG at z = 0.1 gives 1.1 and 0.9; a COG at
				// z = -0.1 gives 0.9 and 1.1.
				frontCogWeight = weightSteerTime * (1.0f + this.centerOfMassLocalZPosition);
				rearCogWeight = weightSteerTime * (1.0f - this.centerOfMassLocalZPosition);
			}
			else { // bigger surface at the rear
				frontCogWeight = weightSteerTime * (1.0f + this.centerOfMassLocalZPosition); // centerOfMassLocalZPosition value is negative -> (1 - 0.1) -> 0.9 (front)
				rearCogWeight = weightSteerTime * (1.0f - this.centerOfMassLocalZPosition); // and (1 + 0,1) -> 1.1 (rear)
			}
			float loadFrontRearRatio;
			// This is a front to rear load ratio (not a share), and it falls back to 0 when the
			// rear carries nothing.
			if (rearWheelForces != 0.0f) {
				loadFrontRearRatio = frontWheelForces / rearWheelForces;
			}
			else {
				loadFrontRearRatio = 0.0f;
			}
			float cogFrontRearRatio;
			if (rearCogWeight != 0.0f) {
				cogFrontRearRatio = frontCogWeight / rearCogWeight;
			}
			else {
				cogFrontRearRatio = 0.0f;
			}
			// Moves the ratio a quarter of the way toward 1. Worked example: 1.2 becomes 1.2 +
			// 0.25 * (1 - 1.2) = 1.15.
			float targetFrontRearRatio = cogFrontRearRatio + Vehicle.steerTime * (1.0f - cogFrontRearRatio);
			float ratioDeviation;
			// Absolute difference between the measured load ratio and the COG-based ratio.
			if (loadFrontRearRatio < targetFrontRearRatio) {
				ratioDeviation = targetFrontRearRatio - loadFrontRearRatio;
			}
			else {
				ratioDeviation = loadFrontRearRatio - targetFrontRearRatio;
			}
			// The helper factor falls as the measured load ratio departs from the COG-based one.
			// It is kept between steerTime (0.25) and 1.
			this.factor = Mathf.Clamp (targetFrontRearRatio - ratioDeviation, Vehicle.steerTime, 1.0f);
		}
		//END_OF_VEHICLE_METHODS_________________________________________________________________________
		
		//DRIVETRAIN_METHODS_____________________________________________________________________________
		private void AwakeDrivetrain ()
		{
			// create a new clutch with full release
			this.clutch = new Clutch ();
		}
		
		private void StartDrivetrain ()
		{
			// setup engine
			float maxOmega = this.engineMaxPowerRPM * VehicleConst.kRpmToAngularVelocity; // calculate max engine speed in radians per second at max rpm from rpm: "Revolutions Per Minute" -> rad/sec
			this.inverseMaxPowerVelocity = 1.0f / maxOmega;
			// This torque at max power RPM is the scale for CalculateEngineFrictionTorque, so it
			// must be set before any friction is computed below.
			this.maxTorque = this.CalculateEngineTorque (this.engineMaxPowerRPM);
			
			// optimize clutch engageRPM dependency at max power rpm (clutch should be always closed when engine power is higher otherwise the wheels would slip and the engine would always stay at peak rpm)
			this.CalculateMaxTorque ();

			// check shift up rpm after setting engine's
			if (this.shiftUpRPM == 0.0f)
				this.shiftUpRPM = this.engineMaxPowerRPM;

			// determine the first gears is a neutral gear (0)
			bool noNeutral = true; 
			// Only the first zero ratio counts. If it sits at index 0, gearReverse becomes -1.
			for (int i = 0; i < this.gearRatios.Length; i ++) {
				if (this.gearRatios[i] == 0.0f) {
					this.gearNeutral = i;
					this.gearFirst = i + 1;
					this.gearReverse = i - 1;
					noNeutral = false;
					break;
				}
			}
			if (noNeutral) {
				Debug.LogError ("Vehicle: Neutral gear (a gear with value 0) is missing in gearRatios array. Neutral gear is mandatory (" + this.vehicleTransform.name + ")");
			}
			
			// drivetrain calculation; calculate the fraction of the drivetrain given by powered wheels
			int numPoweredWheels = this.poweredWheels.Length;
			if (numPoweredWheels != 0) {
				// Each powered wheel's share of the drivetrain. Two powered wheels give 0.5, four
				// give 0.25. With none, 1 avoids a division by zero later.
				this.drivetrainFraction = 1.0f / numPoweredWheels;
			}
			else {
				this.drivetrainFraction = 1.0f;
			}

			// set shift time
			if (this.shiftTime == 0.0f)
				this.shiftTime = 0.5f;
			
			// calculate engine rotational roll-off value to avoid engine stalling
			float idleFrictionTorque = this.CalculateEngineFrictionTorque (this.engineMinRPM);
			float idleEngineTorque = this.CalculateEngineTorque (this.engineMinRPM);
			this.idleThrottle = 0.0f;
			// Searches in 0.0001 steps (at most 10000 loops) for the smallest throttle whose idle
			// torque covers the friction at idle RPM. If none is found it ends at 1.
			while (this.idleThrottle < 1.0f) {
				if (idleEngineTorque * this.idleThrottle >= idleFrictionTorque)
					break;
				this.idleThrottle += 0.0001f; // calculate inverse full-throttle to engine rotational friction ratio to keep the engine running
			}
			this.idleMinThrottle = this.idleThrottle;
			
			// calculate max and min from rpm to rotational engine speed
			this.engineMaxAngularVelocity = this.engineMaxRPM * VehicleConst.kRpmToAngularVelocity;
			this.engineMinAngularVelocity = this.engineMinRPM * VehicleConst.kRpmToAngularVelocity; 
			
			// The car starts with the clutch fully open.
			this.DisengageClutch ();
		}
		
		private void FixedUpdateDrivetrain ()
		{
			// Nothing in the drivetrain moves until OnEngineStarted sets the flag.
			if (!this.engineStarted)
				return;

			// get the closed gear ratio
			this.finalRatio = this.gearRatios [this.gearCurrent] * this.finalDriveRatio;

			// calculate idle throttle in relation to rpm
			if (this.currentRpm <= this.engineMinRPM + this.engineMaxRPM * Vehicle.steerVelocityTime) {
				this.idleThrottle = this.idleMinThrottle * ((this.engineMinRPM + 500.0f - Mathf.Clamp (this.currentRpm, this.engineMinRPM, this.currentRpm)) * 0.002f);
			}
			else {
				this.idleThrottle = 0.0f;
			}

			// km/h * 0.2777 gives about m/s, used for the below-3 m/s downshift to first.
			float absoluteLocalVelocityMs = Mathf.Abs (this.localVelocity * 0.2777f);

			// get resulting velocity from all powered wheels
			float wheelsVelocity = 0.0f;
			float wheelsImpulse = 0.0f;
			float wheelsInertia = 0.0f;
			for (int i = 0; i < this.poweredWheels.Length; i ++) {
				wheelsVelocity += this.poweredWheels[i].angularVelocity;
				wheelsImpulse += this.poweredWheels[i].wheelImpulse;
				wheelsInertia += this.poweredWheels[i].wheelInertia;
			}
			// Average angular velocity of the powered wheels.
			wheelsVelocity *= this.drivetrainFraction;

			// calculate total drivetrain inertia by combining wheel inertia and general drivetrain inertia
			float drivetrainInertiaTotal = this.drivetrainInertia + wheelsInertia;
			// Drivetrain speed seen from the engine side of the gearbox.
			float differentialVelocity = this.differentialSpeed * this.finalRatio;

			// fwd or reverse gear are engaged
			// if the vehicle is moving forward
			float engineTorque;
			bool maxSpeedLimitWentOff;
			// Above the speed limit in either direction the engine gives no torque, and the engine
			// speed is not integrated below.
			if (this.localVelocity > 0.0f) {
				// if the vehicle speed is below the max speed limit
				if (this.localVelocity < this.vehicleMaxSpeed) {
					// set the engine torque by subtracting the engine friction torque from the throttled engine torque at the current rpm
					engineTorque = this.CalculateEngineTorque (this.currentRpm) * this.throttleSmooth - CalculateEngineFrictionTorque (this.currentRpm);

					// the max speed limit is inactive
					maxSpeedLimitWentOff = false;
				}
				else {
					// set engine torque to zero (no gas)
					engineTorque = 0.0f;

					// the max speed limit is active
					maxSpeedLimitWentOff = true;
				}
			}
			// if the vehicle is moving backward below the max backward speed limit
			else if (this.localVelocity > -this.vehicleMaxBackwardSpeed) {
				engineTorque = this.CalculateEngineTorque (this.currentRpm) * this.throttleSmooth - this.CalculateEngineFrictionTorque (this.currentRpm);
				maxSpeedLimitWentOff = false;
			}
			else {
				engineTorque = 0.0f;
				maxSpeedLimitWentOff = true;
			}

			// calculate engine impulse as as engine torque by frame time
			float engineImpulse = engineTorque * Time.deltaTime;

			// if we overrun the engine max rpm we set the revLimiter triggered flag and stay at the max rpm
			if (this.engineAngularVelocity >= this.engineMaxAngularVelocity) {
				this.revLimiterTriggered = true;
				this.engineAngularVelocity = this.engineMaxAngularVelocity;
			}
			else if (this.engineAngularVelocity <= this.engineMinAngularVelocity) { // if we are on idle, set the engine to the min rpm
				this.engineAngularVelocity = this.engineMinAngularVelocity;
			}
			// update the rpm
			this.currentRpm = this.engineAngularVelocity * VehicleConst.kAngularVelocityToRpm;

			float clutchDragImpulse = 0f;
			// In neutral or with the clutch open, the wheels run free of the engine. The
			// differential follows the wheels, and the engine torque is fed to the body as a
			// reaction roll torque, capped at 2000 and opposite in sign.
			if (this.finalRatio == 0.0f || this.clutch.position == 0.0f) { // neutral gear or clutch disengaged
				clutchDragImpulse = 0.0f; // there is nothing, the clutch is disengaged (totally released) and the clutch is not placed in a gear, and the vehicle might be sitting with the engine idling, so the engine drag impulse either doesn't exist or is placed clutch in neutral gear.
				this.differentialSpeed = wheelsVelocity; // set the differential speed to wheel velocity (they are pretty disconnected, since the clutch is disengaged and/or in neutral gear, so the wheels are spinning without drag coming from the engine.)
				this.DisengageClutch (); // run the disengage clutch method

				// apply a torque opposed to the engine torque (capped at 2000)
				this.vehicleBody.AddTorque (-(Vector3.forward * Mathf.Min (Mathf.Abs (engineTorque), 2000)) * Mathf.Sign (engineTorque));
			} else { // if the clutch is partially placed in a gear and the engine speed it should be calculated with drag
				// calculate the drag impulse according to the last angular velocity, engine, drivetrain and wheel inertia values
				clutchDragImpulse = this.clutch.GetDragImpulse (this.engineAngularVelocity, differentialVelocity, this.engineInertia, drivetrainInertiaTotal, this.finalRatio, wheelsImpulse, engineImpulse);
			}

			// set velocities according to the full throttle / clutch settings when the max speed limit is off
			// if we aren't in max speed limit
			if (maxSpeedLimitWentOff == false) {
				// we update the angular velocity of the engine, by the engine torque - the last estimated drag impulse divided by the engine inertia
				this.engineAngularVelocity += (engineImpulse - clutchDragImpulse) / this.engineInertia;   
				this.differentialSpeed += (wheelsImpulse + clutchDragImpulse * this.finalRatio) / drivetrainInertiaTotal;
			} else if (this.brakeValue > 0.0f) {
				this.differentialSpeed += (wheelsImpulse + clutchDragImpulse * this.finalRatio) / drivetrainInertiaTotal;
			}
			// calculate the speed difference as a measure for the clutch analogous to the "handbrake" force (can be either positive or negative)
			float clutchSpeedDifference = this.differentialSpeed - wheelsVelocity;
			float averageSlipRatio = 0.0f;
			float averageIdealSlipRatio = 0.0f;
			// Worked example: 5000 / (5 * 9.549) gives about 104.7 rad/s in default first gear.
			float maxWheelAngularVelocity = this.engineMaxRPM / (Mathf.Abs (this.finalRatio) * VehicleConst.kAngularVelocityToRpm); // max wheel angular velocity (rad/sec) at engine max rpm
			// Drivetrain inertia reflected to each wheel: it grows with the ratio squared and
			// vanishes when the clutch is open.
			float drivetrainInertiaPerWheel = this.drivetrainInertia * this.finalRatio * this.finalRatio * this.drivetrainFraction * this.clutch.position;
			float differentialLockSpeed = Vehicle.differentialLockCoefficient * Time.deltaTime;

			// set the torque
			foreach (Wheel wheel in this.poweredWheels) {
				if (this.engineRevLimiter && wheel.angularVelocity > maxWheelAngularVelocity)
					wheel.angularVelocity = maxWheelAngularVelocity;
				wheel.drivetrainInertia = drivetrainInertiaPerWheel;
				wheel.angularVelocity += clutchSpeedDifference;
				// Pulls each wheel toward the average powered-wheel speed, with a coefficient of
				// 80 * 0.02 = 1.6 per step at 50 Hz.
				wheel.lockingTorqueImpulse = (wheelsVelocity - wheel.angularVelocity) * differentialLockSpeed;
				// calculate ratios of forward slip compared to ideal or best slip values, for traction control use
				averageSlipRatio += wheel.slipRatio * this.drivetrainFraction;
				averageIdealSlipRatio += wheel.slipIdealRatio * this.drivetrainFraction;
			}

			// clutch automatic engage check
			// if current rpm is greater or equal the clutch engage rpm or the clutch is engaging, and the current clutch is greater than zero, engagement continues until the clutch is engaged
			if (this.currentRpm >= this.clutchEngageRPM || this.clutch.engaging) {
				if (this.clutch.position != 1 && this.finalRatio != 0.0f)
					this.EngageClutch (engineImpulse, engineTorque, clutchDragImpulse);
			}
			if (this.currentRpm <= this.clutchDisengageRPM && !this.clutch.engaging) { // if the current rpm is below the disengage rpm, the clutch disengages, preventing the engine from stalling down
				this.DisengageClutch ();
			}

			// gear changing handling
			// check the gear changing flag
			if (this.gearChanging) {
				// **the instantaneous changing function (zero reaction time or arcade games)
				if (this.shiftImmediately) {
					this.gearCurrent = this.gearNext; // immediately set the gear current value
					this.gearChanging = false;
				} else if (this.throttleSmooth <= this.idleThrottle * 1.1f || !this.shiftAutomatic) {
					// **the realistic one
					// if there is no last gear shift time (it is zero), set it to the time of run
					if (this.shiftLastTime == 0.0f)
						this.shiftLastTime = Time.time;
					// declare a fractional value with the last gear shift time diff in seconds divided by the shift time in seconds
					float shiftProgress = (Time.time - this.shiftLastTime) / this.shiftTime;

					// if the current fractional value is less than 1, the clutch is disengaged (controlled by the function... the engine can still produce independent rpm)
					if (shiftProgress < 1.0f)
						this.DisengageClutch ();

					// after the first third, set the current gear to neutral, after two thirds to the next gear
					if (shiftProgress >= 0.33f)
						this.gearCurrent = this.gearNeutral;
					if (shiftProgress >= 0.66f)
						this.gearCurrent = this.gearNext;

					// if at the end of the current fraction, we release the gear changing flag
					if (shiftProgress >= 1.0f && this.currentRpm < this.clutchEngageRPM)
						this.gearChanging = false;
				}
			} else { // if gear is not changing, last gear shift time is set to zero
				this.shiftLastTime = 0.0f;
			}

			// handle gear shifting when not set in manual mode
			if (this.shiftAutomatic) {
				// re-enable shifting
				if (!this.shiftCanAgain) {
					// fractional value is equals to time diff divided by 1.5 times the shift time
					float fraction = Mathf.Clamp01 ((Time.time - this.shiftDelay) / (this.shiftTime + (this.shiftTime * 0.5f)));
					if (fraction >= 1.0f) {
						this.shiftCanAgain = true;
					}
				}

				// if the gear is not changing
				if (!this.gearChanging) {
					// if rpm is over the max acceptable rpm for shifting up, change the gear as such (only when closing clutch is down, and gears are in a legal value)
					if (this.currentRpm >= this.shiftUpRPM) {
							// check if the current gear value is a legal value and that the clutch is engaged at all
							if (this.gearCurrent >= 0 && this.gearCurrent < this.gearRatios.Length - 1 && Mathf.Abs (averageSlipRatio / averageIdealSlipRatio) <= 1.0f && this.clutch.position != 0 && this.clutch.speedDiff < 50 && !this.clutch.engaging) {
								// shift only if shifting is allowed again and a powered wheel is grounded
								// if this flag is set to false, the shifting delay kicks in (the shifting wont repeat until it is over. This for a super smooth shifting experience or, set to low them instantaneous)
								if (this.shiftCanAgain && this.AnyPowerWheelGrounded ()) {
									// take into account negative gear (reverse) so UP is really down, and vice-versa
									if (this.gearRatios[this.gearCurrent] > 0)
										this.Shift (this.gearCurrent + 1);
									else
										this.Shift (this.gearCurrent - 1);
								}
								// start to control the shifting lock
								this.shiftCanAgain = false;
								this.shiftDelay = Time.time;
							}
					} else if (this.currentRpm <= this.shiftDownRPM && this.gearCurrent != this.gearFirst && this.gearCurrent != this.gearReverse && this.gearCurrent != this.gearNeutral && this.gearCurrent > 0 && this.gearCurrent < this.gearRatios.Length && this.clutch.position != 0 && (Mathf.Abs (this.clutch.speedDiff) < 50) && !this.clutch.engaging && this.shiftCanAgain && this.AnyPowerWheelGrounded ()) {
						// the same shifting control logic as the shifting up
						// but checking if the current gear value is a legal value and that the clutch is engaged at all
						if (absoluteLocalVelocityMs < 3.0f)
							this.Shift (this.gearFirst);
						else if (this.gearRatios[gearCurrent] > 0)
							this.Shift (this.gearCurrent - 1);
						else
							this.Shift (this.gearCurrent + 1);
						// start to control the shifting lock
						this.shiftCanAgain = false;
						this.shiftDelay = Time.time;
					}
				}
			}

			// rev limiter
			if (this.engineRevLimiter) {
				if (this.revLimiterTriggered) {
					this.revLimiterReleased = false;
					this.revLimiterTime += Time.deltaTime;
					if (this.revLimiterTime >= Vehicle.engineRevLimiterTime) {
						this.revLimiterTime = 0.0f;
						this.revLimiterTriggered = false;
						this.revLimiterReleased = true;
					}
				}
				else {
					this.revLimiterReleased = false;
				}
			}
			else {
				this.revLimiterTriggered = false;
				this.revLimiterReleased = false;
			}
			
		}
		
		/// <summary>
		/// Torque curve in Nm, never negative. It rises as a parabola up to engineMaxTorqueRPM and
		/// falls as a second parabola above it.
		/// </summary>
		private float CalculateEngineTorque (float rpm) // uses values set in the Inspector
		{
			float val;
			// Worked example: at 1250 RPM with the peak at 2500, 360 * (1 - (0.5 - 1)^2) = 270 Nm.
			// At 0 RPM it gives 0.
			if (rpm < this.engineMaxTorqueRPM) {
				val = this.engineMaxTorque * (-Extension.Sqr(rpm / this.engineMaxTorqueRPM - 1.0f) + 1.0f);
			}
			else {
				// Torque needed for the rated power at max power RPM. HP * 735.8 W / ω: 210 HP
				// gives 154518 W / 418.9 rad/s, about 368.9 Nm.
				float ratedPowerTorque = this.engineMaxPower * VehicleConst.kCvToKw * 1000.0f * this.inverseMaxPowerVelocity;
				// The denominator equals -(powerRPM - torqueRPM)^2. This makes the falling
				// parabola pass through that torque exactly at max power RPM, so the two RPM
				// values must differ.
				float slope = (this.engineMaxTorque - ratedPowerTorque) / (2.0f * this.engineMaxTorqueRPM * this.engineMaxPowerRPM - Extension.Sqr (this.engineMaxPowerRPM) - Extension.Sqr (this.engineMaxTorqueRPM)); // shape of the graph after max torque rpm
				float reducedTorque = slope * Extension.Sqr (rpm - this.engineMaxTorqueRPM) + this.engineMaxTorque;
				val = reducedTorque > 0.0f ? reducedTorque : 0.0f;
			}
			if (rpm < 0.0f || val < 0.0f) {
				val = 0.0f;
			}
			return val;
		}
		
		private float CalculateEngineFrictionTorque (float rpm)
		{
			// Above idle, friction grows linearly from 10% of its base toward the full maxTorque *
			// frictionFactor at max RPM. Below idle the base share rises to 100% at 0 RPM.
			float rollOffReduction = 0.1f;
			if (rpm < this.engineMinRPM) {
				rollOffReduction = 1.0f - 0.9f * (rpm / this.engineMinRPM);
			}
			return this.maxTorque * this.engineFrictionFactor * (rollOffReduction + (1.0f - rollOffReduction) * rpm / this.engineMaxRPM);
		}
		
		private void CalculateMaxTorque ()
		{
			float engineTorque;
			float nextEngineTorque;
			float maxEngineTorque = 0.0f;
			// Walks the net torque curve in 1 RPM steps and keeps the most recent value at which
			// the net torque was still rising. The clutch capacity is 1.6 times that value,
			// rounded.
			for (float rpm = this.engineMinRPM; rpm < engineMaxRPM; rpm ++) {
				
				// forward intervals
				engineTorque = this.CalculateEngineTorque(rpm) - this.CalculateEngineFrictionTorque(rpm);
				nextEngineTorque = this.CalculateEngineTorque (rpm + 1) - this.CalculateEngineFrictionTorque (rpm + 1);
				
				// record it while the net torque still rises
				if (nextEngineTorque > engineTorque) {
					maxEngineTorque = nextEngineTorque;
				}
			}
			this.clutch.maxTorque = Mathf.Round (maxEngineTorque * 1.6f);
		}

		private void EngageClutch (float engineImpulse, float engineTorque, float clutchDragImpulse) // clutch starts engaging (in the drivetrain method)
		{
			// set flag
			this.clutch.engaging = true;

			// clutch direction placeholder
			float clutchDirection = 1.0f;

			float engagingTime;
			// engagement speed (use faster engage while clutch is in the critical part of engaging at absolute low rpm)
			if (this.currentRpm < this.engineMaxPowerRPM * 0.5f) { // check if the clutchDrag is higher than the engine impulse, or if the engine torque is lower than 1 and set the direction accordingly
				engagingTime = Mathf.Clamp (clutchDragImpulse / engineImpulse, Time.fixedDeltaTime * 2.0f, 1.0f);
				if (clutchDragImpulse < engineImpulse || engineTorque < 1.0f) {
					clutchDirection = 1.0f;
				}
				else {
					clutchDirection = -1.0f;
				}
			}
			else {
				engagingTime = 0.1f;
			}
			
			// close clutch
			float clutchPosition = this.clutch.position;
			if (engagingTime != 0.0f) {
				// The closing rate scales with throttle when it is above idle. At idle throttle it
				// closes at the full rate.
				clutchPosition += Time.deltaTime / engagingTime * clutchDirection * (throttleSmooth > idleThrottle ? throttleSmooth : 1.0f);
			}

			// clamp clutch position to 1.0
			clutchPosition = Mathf.Clamp01 (clutchPosition);

			// save position
			this.clutch.position = clutchPosition;

			// if the clutch is fully engaged, the flags are disengaged
			if (clutchPosition == 1.0f) {
				this.clutch.engaging = false;
				this.gearChanging = false;
			}
		}

		private void DisengageClutch ()
		{
			this.clutch.position = 0.0f;
		}
		//END_OF_DRIVETRAIN_METHODS______________________________________________________________________
		
		//INPUT_METHODS__________________________________________________________________________________
		private void StartInput ()
		{
			// calculate a cached inverse time to avoid further divisions
			this.inverseSmoothTime = 10.0f;
		}
		
		private void UpdateInput ()
		{	
			// throttle and brakes are set by OnActionDrive callbacks
			this.throttleValue = this.throttleInput;
			this.brakeValue = this.brakeInput;

			// handle reverse
			if (this.shiftAutomatic) {
				if (this.shiftAutoReverse) {
					if (this.driveLocked) {
						this.throttleValue = 0.0f;
						this.brakeValue = 1.0f;
					}
					else {
						// handle reverse
						if (this.absoluteVelocity <= 1.0f) {
							if (this.reverseMode) {
								if (this.throttleValue >= Vehicle.steerTime) {
									this.reverseModeTime -= Time.deltaTime;
									if (this.reverseModeTime <= 0.0f) {
										this.reverseModeTime = 0.125f;
										this.reverseMode = false;
										if (this.gearCurrent != this.gearFirst) {
											this.Shift(this.gearFirst);
										}
									}
								}
								else {
									this.reverseModeTime = 0.125f;
								}
							}
							else if (this.throttleValue > 0.0f) {
								if (this.gearCurrent != this.gearFirst) {
									this.Shift(this.gearFirst);
								}
							}
							else if (this.brakeValue >= Vehicle.steerTime) {
								this.reverseModeTime -= Time.deltaTime;
								if (this.reverseModeTime <= 0.0f) {
									this.reverseModeTime = 0.125f;
									this.reverseMode = true;
									if (this.gearCurrent != this.gearReverse) {
										this.Shift(this.gearReverse);
									}
								}
							}
							else {
								this.reverseModeTime = 0.125f;
							}
						}
						else {
							this.reverseModeTime = 0.125f;
						}
						// invert input if reverse is engaged
						if (this.reverseMode) {
							// In reverse the brake pedal becomes the throttle and the throttle
							// pedal becomes the brake.
							float tmpValue = this.throttleValue;
							this.throttleValue = this.brakeValue;
							this.brakeValue = tmpValue;
							
							if (this.gearCurrent != this.gearReverse) {
								this.Shift(this.gearReverse);
							}
						}
					}
				}
				else if (this.throttleValue > 0.0f && this.gearCurrent == this.gearNeutral) {
					this.Shift(this.gearFirst);
				}
			}
			else {
				this.reverseMode = false;
			}
		}

		private void FixedUpdateInput ()
		{
			float maxThrottle = 1.0f;
			bool powerWheelGrounded = this.AnyPowerWheelGrounded ();
			float sidewaysRearWheelsVelocity = this.CalculateSidewaysRearWheelsVelocity ();
			// Sideways speeds under 0.1 count as zero.
			sidewaysRearWheelsVelocity = Mathf.Abs (sidewaysRearWheelsVelocity) < 0.1f ? 0.0f : sidewaysRearWheelsVelocity;

			// smooth input for steering, throttle and brake, other inputs are used without any modification
			float diffValue;
			if (this.smoothInput) {
				// steering
				if (this.steerInput < this.steeringSmooth) {
					if (this.steeringSmooth > 0.0f && this.steerInput == 0.0f) {
						// Return to centre happens at 1 / (0.5 + 0.01 * v) per second, about 0.67
						// per second at 100 km/h. Steering toward the input happens at 1 / (0.25 +
						// 0.0135 * v), about 0.63 per second at 100 km/h. Each move stops at the
						// target instead of overshooting.
						diffValue = 1.0f / (Vehicle.steerReleaseTime + Vehicle.steerVelocityReleaseTime * this.absoluteVelocity);
					}
					else {
						diffValue = 1.0f / (Vehicle.steerTime + Vehicle.steerVelocityTime * this.absoluteVelocity * 0.27f);
					}
					this.steeringSmooth -= diffValue * Time.deltaTime;
					if (this.steerInput > this.steeringSmooth) {
						this.steeringSmooth = this.steerInput;
					}
				}
				else if (this.steerInput > this.steeringSmooth) {
					if (this.steeringSmooth < 0.0f && this.steerInput == 0.0f) {
						diffValue = 1.0f / (Vehicle.steerReleaseTime + Vehicle.steerVelocityReleaseTime * this.absoluteVelocity);
					}
					else {
						diffValue = 1.0f / (Vehicle.steerTime + Vehicle.steerVelocityTime * this.absoluteVelocity * 0.27f);
					}
					this.steeringSmooth += diffValue * Time.deltaTime;
					if (this.steerInput < this.steeringSmooth) {
						this.steeringSmooth = this.steerInput;
					}
				}
				// throttle
				if (this.throttleValue > 0.0f && (!this.gearChanging || !this.shiftAutomatic)) {
					if (this.throttleValue < this.throttleSmooth) {
						this.throttleSmooth -= Time.deltaTime * this.inverseSmoothTime;
						if (this.throttleValue > this.throttleSmooth) {
							this.throttleSmooth = this.throttleValue;
						}
					}
					else if (this.throttleValue > this.throttleSmooth) {
						this.throttleSmooth += Time.deltaTime * this.inverseSmoothTime;
						if (this.throttleValue < this.throttleSmooth) {
							this.throttleSmooth = this.throttleValue;
						}
					}
				}
				else {
					this.throttleSmooth -= Time.deltaTime * this.inverseSmoothTime;
				}
				// braking
				if (this.brakeValue > 0.0f) {
					if (this.brakeValue < this.brakeSmooth) {
						this.brakeSmooth -= Time.deltaTime * this.inverseSmoothTime;
						if (this.brakeValue > this.brakeSmooth) {
							this.brakeSmooth = this.brakeValue;
						}
					}
					else if (this.brakeValue > this.brakeSmooth) {
						this.brakeSmooth += Time.deltaTime * this.inverseSmoothTime;
						if (this.brakeValue < this.brakeSmooth) {
							this.brakeSmooth = this.brakeValue;
						}
					}
				}
				else {
					this.brakeSmooth -= Time.deltaTime * this.inverseSmoothTime;
				}
			}
			else {
				this.steeringSmooth = this.steerInput;
				this.brakeSmooth = this.brakeValue;
				this.throttleSmooth = this.throttleValue;
				if (this.gearChanging && this.shiftAutomatic)
					this.throttleSmooth = 0.0f;
			}


			this.brakeSmooth = Mathf.Clamp01 (this.brakeSmooth);
			this.steeringSmooth = Mathf.Clamp (this.steeringSmooth, -1.0f, 1.0f);
			
			// apply safe input to wheels
			foreach (Wheel wheel in this.wheels) {
				// While ABS is active, the brake input is left to ApplyAntiLockSystem.
				if (!this.antiLockSystem || !(this.velocity > Vehicle.antiLockSystemMinVelocity) || !(brakeValue > 0.0f))
					wheel.brakeInput = this.brakeSmooth;
				wheel.handbrakeInput = this.handbrakeInput;
				wheel.steeringInput = this.steeringSmooth;
			}

			// wheel slip / skid control
			if (this.tractionControl && this.finalRatio > 0.0f && this.clutch.position >= 0.9f && powerWheelGrounded && this.throttleSmooth > this.idleThrottle && this.velocity > Vehicle.tractionControlMinVelocity) {
				this.ApplyTractionControl (ref maxThrottle);
			}
			if (this.stabilityControl && this.finalRatio > 0.0f && powerWheelGrounded && this.velocity > Vehicle.stabilityControlMinVelocity) {
				this.ApplyStabilityControl (ref maxThrottle);
			}
			if (this.antiLockSystem && this.brakeSmooth > 0.0f && this.velocity > Vehicle.antiLockSystemMinVelocity && powerWheelGrounded) {
				this.ApplyAntiLockSystem ();
			}
			// rev limiter
			if (this.revLimiterTriggered)
				this.throttleSmooth = 0.0f;
			else if (this.revLimiterReleased)
				this.throttleSmooth = this.throttleValue;
			else
				this.throttleSmooth = Mathf.Clamp (this.throttleSmooth, this.idleThrottle, this.gearRatios[this.gearCurrent] > 0.0f ? maxThrottle : 1.0f);
		}

		private void ApplyAntiLockSystem ()
		{
			foreach (Wheel wheel in this.wheels) {
				// Braking slip is negative forwardSlip. At 1 or more the wheel is taken as
				// locking, and its brake is released for this step.
				float fwSlip = -wheel.forwardSlip * (1.0f + Vehicle.antiLockSystemAllowedSlip);
				if (fwSlip >= 1) {
					wheel.brakeInput = 0.0f; // cut brakes to unlock wheels
				}
				else {
					wheel.brakeInput = this.brakeSmooth; // apply safe brake input
				}
			}
		}
		
		private void ApplyTractionControl (ref float maxThrottle)
		{
			float maxWheelSkid = 0.0f;
			float wheelSkid;
			foreach (Wheel wheel in this.poweredWheels) {
				// Sideways slip counts 1.5 times as much as forward slip.
				wheelSkid = Mathf.Max(wheel.forwardSlip, Mathf.Abs(wheel.sidewaysSlip) * 1.5f);
				if (wheelSkid > maxWheelSkid)
					maxWheelSkid = wheelSkid;
			}
			float slip = maxWheelSkid * (1.0f + Vehicle.tractionControlAllowedSlip);
			if (slip >= 1) {
				// Worked example: slip 1.05 gives 0.95, which rounds up to full throttle. Slip 1.5
				// gives 0.5. Slip 2 or more gives 0.
				maxThrottle = Mathf.Clamp (2.0f - slip, 0.0f, 1.0f);
				if (maxThrottle > 0.9f)
					maxThrottle = 1.0f;
			}
		}
		
		private void ApplyStabilityControl (ref float maxThrottle)
		{
			Vector3 orientation = this.vehicleTransform.forward; // vehicle's forward direction
			Vector3 velocity = this.vehicleBody.velocity;
			velocity -= this.vehicleTransform.up * Vector3.Dot (velocity, this.vehicleTransform.up); // project along the plane that has vehicle.up normal
			velocity.Normalize ();
			float skidding = 0.0f;
			// 3.6 km/h is 1 m/s. Below it the velocity direction is too unreliable to measure
			// skidding.
			if (this.velocity > 3.6f) {
				// Signed slip angle in radians between heading and travel on the car's plane.
				// Beyond 0.1 rad the outer front wheel is braked and the throttle cap is reduced,
				// but never below idle.
				skidding = -Mathf.Asin (Vector3.Dot (Vector3.Cross (orientation, velocity), this.vehicleTransform.up)); // calculate skidding factor by approximating the angle in radians described by orientation and velocity
			}
			if (skidding > 0.1f) {
				if (this.frontAxle.leftWheel) {
					this.frontAxle.leftWheel.brakeInput = Mathf.Clamp01 (this.frontAxle.leftWheel.brakeInput + Mathf.Abs (skidding) * Vehicle.stabilityControlStrength); // if skidding counter clockwise, slow down and counter-steer with the left front wheel
				}
				maxThrottle = Mathf.Max (maxThrottle - skidding * Vehicle.stabilityControlStrength, this.idleThrottle);
			}
			else if (skidding < -0.1f) {
				if (this.frontAxle.rightWheel) {
					this.frontAxle.rightWheel.brakeInput = Mathf.Clamp01 (this.frontAxle.rightWheel.brakeInput + Mathf.Abs (skidding) * Vehicle.stabilityControlStrength); // if skidding clockwise, slow down and counter-steer with the right front wheel
				}
				maxThrottle = Mathf.Max (maxThrottle + skidding * Vehicle.stabilityControlStrength, this.idleThrottle);
			}
		}
		
		private void Shift (int gear)
		{
			// Requests are ignored while a change is already running, or if the index is out of
			// range.
			if (gear <= this.gearRatios.Length - 1 && gear >= 0 && !this.gearChanging) {
				this.gearChanging = true;
				this.gearNext = gear;
				// Shifts into neutral, and from neutral into first or reverse, skip the timed
				// clutch sequence.
				if (this.gearNext == this.gearNeutral || (this.gearCurrent == this.gearNeutral && this.gearNext == this.gearFirst || this.gearCurrent == this.gearNeutral && this.gearNext == this.gearReverse))
					this.shiftImmediately = true;
				else
					this.shiftImmediately = false;
			}
		}
		
		private float CalculateSidewaysRearWheelsVelocity ()
		{
			float val = 0.0f;
			foreach (Wheel wheel in this.rearAxle.wheels) {
				val += wheel.sidewaysVelocity;
			}
			// Half the sum, which is the mean for a two-wheel rear axle.
			return val * 0.5f;
		}

		private bool AnyPowerWheelGrounded ()
		{
			foreach (Wheel wheel in this.poweredWheels) {
				if (wheel.isGrounded)
					return true;
			}
			return false;
		}
        //END_OF_INPUT_METHODS_________________________________________________________________________________

        //SOUND_METHODS_______________________________________________________________________________________
        private void AwakeSound ()
		{
			if (soundStartClip != null) {
				this.soundStartSource = this.gameObject.AddComponent<AudioSource> ();
				
				this.soundStartSource.clip = this.soundStartClip;
				this.soundStartSource.volume = this.soundEngineVolume;
				
				this.soundStartSource.priority = 0;
				this.soundStartSource.loop = false;
				this.soundStartSource.playOnAwake = false;
			}
			
			if (soundRpmClip != null) {
				this.soundRpmSource = this.gameObject.AddComponent<AudioSource> ();
					
				this.soundRpmSource.clip = this.soundRpmClip;
				this.soundRpmSource.volume = 0.0f;
				
				this.soundRpmSource.priority = 0;
				this.soundRpmSource.loop = true;
				this.soundRpmSource.playOnAwake = false;
			}
			
			if (soundTrottleClip != null) {
				this.soundTrottleSource = this.gameObject.AddComponent<AudioSource> ();
				
				this.soundTrottleSource.clip = this.soundTrottleClip;
				this.soundTrottleSource.volume = 0.0f;
				
				this.soundTrottleSource.priority = 0;
				this.soundTrottleSource.loop = true;
				this.soundTrottleSource.playOnAwake = false;
			}

			if (soundReverseClip != null) {
				this.soundReverseSource = this.gameObject.AddComponent<AudioSource> ();
				this.soundReverseSource.clip = this.soundReverseClip;
				this.soundReverseSource.volume = 0.0f;
				this.soundReverseSource.priority = 0;
				this.soundReverseSource.loop = true;
				this.soundReverseSource.playOnAwake = false;
			}
			
			this.soundRpm = this.engineMinRPM;
		}
        //END_OF_SOUND_METHODS___________________________________________________________________________

		//CALLBACKS______________________________________________________________________________________
		private void OnActionDrive (float value)
		{
			// Positive drives, negative brakes, and zero applies the handbrake fully.
			if (value > 0.0f) {
				this.throttleInput = value;
				this.brakeInput = 0.0f;
				this.handbrakeInput = 0.0f;
			}
			else if (value < 0.0f) {
				this.throttleInput = 0.0f;
				this.brakeInput = -value;
				this.handbrakeInput = 0.0f;
			}
			else {
				this.throttleInput = 0.0f;
				this.brakeInput = 0.0f;
				this.handbrakeInput = 1.0f;
			}
		}

		private void OnActionSteer (float value)
		{
			this.steerInput = value;
		}

		private void UpdateSound ()
		{
			if (this.engineStarting) {
				float startTime = this.soundStartClip.length;
				// The start clip fades out quadratically over its last second, while the RPM loop
				// fades in over the last two seconds.
				if (this.soundStartSource.time > startTime - 1.0f) {
					float val = Mathf.Clamp01 ((startTime - this.soundStartSource.time) * 1.0f);
					this.soundStartSource.volume = val * val * this.soundEngineVolume;
				}
				if (this.soundRpmSource != null) {
					if (this.soundStartSource.time > startTime - 2.0f) {
						float val = Mathf.Clamp01 ((startTime - this.soundStartSource.time) * 0.5f);
						this.soundRpmSource.volume = (1.0f - val * val) * this.soundEngineVolume;
					}
				}
			}
			if (this.engineStarted) {
				float rpm = Mathf.Clamp (this.loadRpm + this.currentRpm, this.engineMinRPM, this.engineMaxRPM);
				if (rpm > this.soundRpm) {
					// Sound RPM chases the engine at 2 per second of the gap when rising and 4 per
					// second when falling.
					this.soundRpm += (rpm - this.soundRpm) * 0.5f * Time.deltaTime * 4.0f;
				}
				else if (rpm < this.soundRpm) {
					this.soundRpm -= (this.soundRpm - rpm) * 0.5f * Time.deltaTime * 8.0f;
				}
				if (this.soundRpmSource != null) {
					if (this.soundRpm >= 0 && this.soundRpm <= this.soundRpmMax) {
						if (this.soundRpm >= this.soundRpmReference) {
							// Pitch ranges from 0.8 at 0 to 1.0 at the reference RPM, and up to
							// 1.25 at soundRpmMax. Above soundRpmMax the pitch and volume are not
							// updated.
							this.soundRpmSource.pitch = Mathf.Lerp (1.0f, 1.25f, (this.soundRpm - this.soundRpmReference) / (this.soundRpmMax - this.soundRpmReference));
						}
						else {
							this.soundRpmSource.pitch = Mathf.Lerp (0.8f, 1.0f, this.soundRpm / this.soundRpmReference);
						}
						// The loop gets quieter as speed rises, but never below soundRpmMinVolume.
						this.soundRpmSource.volume = Mathf.Max (this.soundRpmMinVolume, 1.0f - (this.absoluteLocalVelocity / this.vehicleMaxSpeed)) * this.soundEngineVolume;
					}
				}
				if (this.soundTrottleSource != null) {
					this.soundTrottleSource.volume = this.throttleSmooth * this.soundTrottleVolume * this.soundEngineVolume;
				}
				if (this.soundReverseSource != null) {
					if (this.gearCurrent == this.gearReverse && this.absoluteLocalVelocity > Vehicle.steerVelocityReleaseTime) {
						if (!this.soundReverseSource.isPlaying) {
							this.soundReverseSource.time = 0.0f;
							this.soundReverseSource.volume = 1.0f;
							this.soundReverseSource.Play ();
						}
					}
					else if (this.soundReverseSource.isPlaying) {
						// The reverse sound fades out over a third of a second before stopping.
						float volume = Mathf.Max (0.0f, this.soundReverseSource.volume - Time.deltaTime * 3.0f);
						this.soundReverseSource.volume = volume;
						if (volume == 0.0f) {
							this.soundReverseSource.Stop ();
						}
					}
				}
			}
		}
		//________________________________________________________________________________________________
		
		//METHODS________________________________________________________________________________________
		private void OnEngineStarted ()
		{
			this.vehicleFlags &= ~VehicleFlags.EngineStarting;
			this.vehicleFlags |= VehicleFlags.EngineStarted;
			if (this.soundTrottleSource != null) {
				this.soundTrottleSource.volume = 0.0f;
				this.soundTrottleSource.pitch = 1.0f;
				this.soundTrottleSource.Play ();
			}
			// The engine begins at idle angular velocity, so the drivetrain starts from minRPM.
			this.engineAngularVelocity = this.engineMinRPM * VehicleConst.kRpmToAngularVelocity;
		}
		
		private void StartEngine ()
		{
			if (!this.engineStarted && !this.engineStarting) {
				if (this.soundStartSource != null) {
					this.soundStartSource.time = 0.0f;
					this.soundStartSource.volume = this.soundEngineVolume;
					this.soundStartSource.Play ();
					
					this.vehicleFlags |= VehicleFlags.EngineStarting;
					// Invoke names the method by string, so renaming OnEngineStarted breaks this.
					// StopEngine cancels it.
					this.Invoke ("OnEngineStarted", this.soundStartClip.length);
				}
				else {
					this.OnEngineStarted ();
				}
				if (this.soundRpmSource != null) {
					this.soundRpmSource.volume = 0.0f;
					this.soundRpmSource.pitch = 1.0f;
					this.soundRpmSource.time = 0;
					this.soundRpmSource.Play ();
				}
			}
		}

		private void StopEngine ()
		{
			this.CancelInvoke ();
			this.vehicleFlags &= ~VehicleFlags.EngineStarting;
			this.vehicleFlags &= ~VehicleFlags.EngineStarted;
			if (this.soundStartSource != null) {
				this.soundStartSource.volume = 0.0f;
				this.soundStartSource.Stop ();
			}
			if (this.soundRpmSource != null) {
				this.soundRpmSource.volume = 0.0f;
				this.soundRpmSource.Stop ();
			}
			if (this.soundTrottleSource != null) {
				this.soundTrottleSource.volume = 0.0f;
				this.soundTrottleSource.Stop ();
			}
			if (this.soundReverseSource != null) {
				this.soundReverseSource.volume = 0.0f;
				this.soundReverseSource.Stop ();
			}
		}

		public void SetKinematic (bool enable)
		{	
			if (enable) { // disable physics
				if (!this.rigidbody.isKinematic) {
					this.rigidbody.isKinematic = true;
					// The body is made kinematic before the wheels are disabled. On the way back,
					// the wheels are enabled before physics resumes.
					foreach (Wheel wheel in this.wheels) {
						if (wheel.enabled) {
							wheel.enabled = false; // disable wheels
						}
					}
				}
			} else { // enable physics
				if (this.rigidbody.isKinematic) {
					foreach (Wheel wheel in this.wheels) {
						if (!wheel.enabled) {
							wheel.enabled = true; // enable wheels
						}
					}
					this.rigidbody.isKinematic = false;
				}
			}
		}
		
		private void OnVehicleEnable ()
		{
			this.StartEngine ();
			this.SetKinematic (false); // allow dynamic repositioning from outside classes
			this.enabled = true;
		}
		
		private void OnVehicleDisable ()
		{
			this.StopEngine ();
			this.SetKinematic (true); // disallow dynamic repositioning from outside classes
			this.enabled = false;
		}
		//END_OF_METHODS_________________________________________________________________________________
	}
