/*
 * Runs a forklift's three-part lift and its cargo snapping. Update moves all three lift sections
 * together by one shared interpolator between their start and raised positions, reports load rpm
 * to the Vehicle, and loops a lift sound while between the ends. Collision callbacks and StopLift
 * set a one-second block on one direction of lift travel, which Update checks first. SetCargo
 * chooses the cargo and OnActionForkliftSnap toggles its attachment through SnapCargo. SetCargo
 * does nothing while cargo is snapped, so Reset unsnaps before clearing.
 */
using UnityEngine;

[RequireComponent(typeof(Vehicle))]
public class Forklift : GameVehicle 
{
	/// <summary>
	/// Upward local travel of each section at full lift; the sections rise 3, 2 and 1 units, so
	/// they extend by different amounts.
	/// </summary>
	const float liftArm1MaxDistance = 3.0f;
	const float liftArm2MaxDistance = 2.0f;
	const float liftArm3MaxDistance = 1.0f;

	[Range(0.0f, 1.0f)]
	public float           soundLiftVolume = 0.2f;
	[Range(-3.0f, 3.0f)]
	public float           soundLiftPitch = 1.0f;
	public GameObject      uiSnap;
	GameObject             uiSnapImage1;
	GameObject             uiSnapImage2;
	public AudioClip	   soundLiftClip;
	AudioSource            soundLiftSource;

	Vehicle			       vehicle;
	Transform              liftArm1;
	Transform              liftArm2;
	Transform              liftArm3;
	GameObject             cargoTrigger;
	Transform              snapTarget;
	Collider[]             forkColliders;
	Collider        	   bodyCollider1;
	Collider        	   bodyCollider2;
	Transform              tiltArm;
	Vector3                lift1InitialPosition;
	Vector3                lift1TargetPosition;
	Vector3                lift2InitialPosition;
	Vector3                lift2TargetPosition;
	Vector3                lift3InitialPosition;
	Vector3                lift3TargetPosition;
	float                  liftSpeed;
	/// <summary>
	/// Lift position shared by all three sections: 0 is fully lowered and 1 is fully raised.
	/// </summary>
	float                  liftInterpolator;
	/// <summary>
	/// Seconds left on the current lift block, and the travel direction (+1 up, -1 down) that it
	/// blocks.
	/// </summary>
	float                  liftCollisionTimer;
	float                  liftCollisionSign;
	bool                   cargoSnapFlag;
	Cargo                  cargo;

	void Start () 
	{
		vehicleType = VehicleType.Forklift;

		Transform myTransform = transform;
		vehicle = gameObject.GetComponent<Vehicle>();

		forkColliders  = myTransform.GetComponentsInChildren<Collider>();
		// Start needs children named BodyCollider-1, BodyCollider-2, Tilt, Lift-1 to Lift-3,
		// CargoTrigger and SnapTarget; if one is missing, the member access on the result throws.
		bodyCollider1  = myTransform.FindChild("BodyCollider-1").collider;
		bodyCollider2  = myTransform.FindChild("BodyCollider-2").collider;

		tiltArm = myTransform.FindChild("Tilt");

		liftArm1 = tiltArm.FindChild("Lift-1");
		lift1InitialPosition = liftArm1.localPosition;
		lift1TargetPosition = lift1InitialPosition;
		lift1TargetPosition.y += liftArm1MaxDistance;

		liftArm2 = tiltArm.FindChild("Lift-2");
		lift2InitialPosition = liftArm2.localPosition;
		lift2TargetPosition = lift2InitialPosition;
		lift2TargetPosition.y += liftArm2MaxDistance;

		liftArm3 = tiltArm.FindChild("Lift-3");
		lift3InitialPosition = liftArm3.localPosition;
		lift3TargetPosition = lift3InitialPosition;
		lift3TargetPosition.y += liftArm3MaxDistance;

		cargoTrigger   = liftArm1.FindChild("CargoTrigger").gameObject;
		snapTarget     = liftArm1.FindChild("SnapTarget");

		if (soundLiftClip != null) 
		{	
			// The AudioSource exists only when a clip is set, which is why every later use checks
			// soundLiftSource for null.
			soundLiftSource             = gameObject.AddComponent<AudioSource>();
			soundLiftSource.clip        = soundLiftClip;
			soundLiftSource.volume      = soundLiftVolume;
			soundLiftSource.pitch       = soundLiftPitch;
			soundLiftSource.priority    = 0;
			soundLiftSource.loop 		= true;			
		}

		uiSnapImage1 = uiSnap.transform.FindChild("Snap1").gameObject;
		uiSnapImage2 = uiSnap.transform.FindChild("Snap2").gameObject;
	}

	void Update() 
	{	
		// With the engine off the lift stays put and vehicle.loadRpm keeps whatever value it had
		// last.
		if (!vehicle.engineStarted) return;

 	    float loadRpm = 0.0f;

		liftCollisionTimer = Mathf.Max(liftCollisionTimer - Time.deltaTime, 0.0f);

		if (liftSpeed == 0.0f)
		{
            if (soundLiftSource != null && soundLiftSource.isPlaying)
            {
                soundLiftSource.Stop();
			}			
		}
        else
        {
            // Only the blocked direction stops, so reversing the lift works at once. Returning
            // here also skips writing loadRpm for this frame.
            if (liftCollisionTimer > 0.0f && liftCollisionSign == Mathf.Sign(liftSpeed))
        	{
                return;
			}
			
            // At full speed the interpolator moves 0.25 per second, so a full raise takes 4
            // seconds; for example, speed 1 and a 0.02 s frame add 0.005.
            liftInterpolator = Mathf.Clamp01(liftInterpolator + Time.deltaTime * liftSpeed * 0.25f);

            if (soundLiftSource != null)
            {
                // At either end the sound stops even though lift input is still held.
                if (liftInterpolator == 0.0f || liftInterpolator == 1.0f)
                {
                    if (soundLiftSource.isPlaying)
                    {
                        soundLiftSource.Stop();
                    }
                }
                else
                {
                    if (!soundLiftSource.isPlaying)
                    {
                        soundLiftSource.Play();
                    }
                }
            }

            // At interpolator 0.5 the sections sit 1.5, 1.0 and 0.5 units above their start.
            liftArm1.localPosition = Vector3.Lerp(lift1InitialPosition, lift1TargetPosition, liftInterpolator);
            liftArm2.localPosition = Vector3.Lerp(lift2InitialPosition, lift2TargetPosition, liftInterpolator);
            liftArm3.localPosition = Vector3.Lerp(lift3InitialPosition, lift3TargetPosition, liftInterpolator);

            loadRpm = 1000.0f;
        }

		vehicle.loadRpm = loadRpm;
	}

	void OnVehicleEnable()
	{
		enabled = true;

		if (cargo)
		{
			if (!uiSnap.activeSelf)
			{
				uiSnap.SetActive(true);
			}
		}
	    else if (uiSnap.activeSelf)
        {
            uiSnap.SetActive(false);			
		}
	}

	void OnVehicleDisable()
	{
		enabled = false;

        if (soundLiftSource != null)
        {
            soundLiftSource.Stop();
        }
	}

	void OnActionForkliftMove(float value)
	{			
		liftSpeed = value;	
	}

	void OnActionForkliftSnap()
	{
		if (cargo != null) 
		{
			if (!cargoSnapFlag) 
			{
				SnapCargo(true);
			}
		   	else
		    {
				SnapCargo(false);
			}
		}
	}

	/// <summary>
	/// Contacts that touch either body collider are skipped, so only the fork and lift parts can
	/// block travel. The first contact that opposes the current travel direction sets the block.
	/// </summary>
	void HandleLiftCollision(Collision collision)
	{
		if (collision.collider.tag == Tags.Cargo) return;
	
		foreach (ContactPoint contact in collision.contacts) 
		{
			if (bodyCollider1 != contact.otherCollider  && bodyCollider1 != contact.thisCollider &&
			    bodyCollider2 != contact.otherCollider  && bodyCollider2 != contact.thisCollider) 
			{
			 	// Negated so that a contact pushing down on the fork gives +1, matching upward
			 	// lift speed (for example, a ceiling above the fork while lifting). A sideways
			 	// contact has no vertical part and blocks neither direction.
			 	float dot  = - Vector3.Dot(Vector3.up, contact.normal);
				float sign = Mathf.Sign(dot);

				if (dot != 0.0f && sign == Mathf.Sign(liftSpeed)) 
				{
				 	// OnCollisionStay refreshes this every frame, so the block lasts one second
				 	// past the last blocking contact.
				 	liftCollisionTimer = 1.0f;
					liftCollisionSign  = sign;
					break;
				}
			}
		}		
	}

	void OnCollisionEnter(Collision collision)
	{
		if (liftSpeed != 0.0f)
		{			
			HandleLiftCollision(collision);
		}
	}

	void OnCollisionStay(Collision collision)
	{
		if (liftSpeed != 0.0f)
		{			
			HandleLiftCollision(collision);
		}
	}
	
	/// <summary>
	/// The cargo trigger is switched off while cargo is attached and switched back on before
	/// Dettach. The two UI images swap to show the snap state.
	/// </summary>
	void SnapCargo(bool snap)
	{
		cargoSnapFlag = snap;
		if (snap)
		{
			cargo.Attach(snapTarget, forkColliders, true);	
			cargoTrigger.SetActive(false);
			uiSnapImage2.SetActive(true);
			uiSnapImage1.SetActive(false);
		} 
		else
		{
			cargoTrigger.SetActive(true);
			cargo.Dettach();
			uiSnapImage2.SetActive(false);
			uiSnapImage1.SetActive(true);
		}
	}

	/// <summary>
	/// Blocks downward travel for one second; ForkliftTrigger calls this while a solid collider is
	/// inside its trigger.
	/// </summary>
	public void StopLift()
	{
		liftCollisionTimer = 1.0f;
		liftCollisionSign  = -1.0f;
	}

	public Cargo GetCargo()
	{
		return cargo;
	}

	/// <summary>
	/// Clears the forklift flag on the old cargo and sets it on the new one, then shows the snap UI
	/// only while cargo is set. Passing the current cargo again only refreshes the UI.
	/// </summary>
	public void SetCargo(Cargo newCargo)
	{
		if (!cargoSnapFlag)
		{
            if (cargo != newCargo)
            {
                if (cargo)
                {
                    cargo.SetForkliftFlag(false);
                }
				
                if (newCargo)
                {
               		newCargo.SetForkliftFlag(true);
				}
				
                cargo = newCargo;
            }

	        if (cargo == null)
	        {
		        if (uiSnap.activeSelf)
		        {
			        uiSnap.SetActive(false);
				}
			}
	        else if (!uiSnap.activeSelf)
	        {
		        uiSnap.SetActive(true);
	        }
	    }
	}

	public override void Reset() 
	{
		// This has to come before SetCargo(null), because SetCargo ignores all calls while cargo
		// is snapped.
		if (cargoSnapFlag)
		{
			SnapCargo(false);
		}

		if (cargo != null)
		{
			SetCargo(null);
		}

		if (uiSnap.activeSelf)
		{
			uiSnap.SetActive(false);
		}

		liftSpeed              = 0.0f;
		liftInterpolator       = 0.0f;
		liftCollisionTimer     = 0.0f;
		liftCollisionSign      = 0.0f;
		liftArm1.localPosition = lift1InitialPosition;
		liftArm2.localPosition = lift2InitialPosition;
		liftArm3.localPosition = lift3InitialPosition;

		base.Reset();
	}
}
