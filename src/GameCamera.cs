/*
 * Third-person camera that follows the target object. LateUpdate places the camera behind and
 * above the target, turns it by smoothed azimuth and altitude, moves it along the view line by the
 * zoom amount, and aims it above the target. Input events set the target zoom, azimuth and
 * altitude. After rotate input stops and the vehicle is fast, the azimuth offset returns to zero.
 * SetTargetObject resets the smoothing and can blend in from the previous camera pose.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	const float smoothTime     = 0.6f;
	const float zoomSmoothTime = 0.15f;
	const float damperTime     = 0.1f;

	public float distance     = 6.88f;
	public float height       = 2.85f;
	public float lookAtHeight = 2.15f;
	
	Vector3        sourcePosition;
	Quaternion     sourceRotation;
	/// <summary>
	/// Blend progress from the saved source pose; 1 means no blend is running.
	/// </summary>
	float          interpolator = 1.0f;
	
	GameObject     targetObject;
	Transform      targetTransform;
	Vehicle        targetVehicle;
	float          minVelocity;
	Transform      cameraTransform;
	
	float smoothAltitudeVelocity;
	float smoothAzimuth1Velocity;
	float smoothAzimuth2Velocity;
	float smoothZoomVelocity;
	float targetAzimuth;
	float prevAzimuth;
	float targetAltitude;
	float targetZoom;
	float cameraAzimuth1;
	float cameraAzimuth2;
	float cameraAltitude;
	float cameraZoom;
	float damperTriggerTime;
	float damperVelocity;

	void Start()
	{
		cameraTransform = transform;

		cameraAltitude = 0.0f;

		// cull distances
		var cullDistance = new float[32];
		// Each slot is a layer index, and zero leaves a layer culled only at the far plane, so
		// only layers 13 to 15 get shorter distances.
		cullDistance[13] = 100.0f;
		cullDistance[14] = 175.0f;
		cullDistance[15] = 150.0f;
		camera.layerCullDistances = cullDistance;
		camera.layerCullSpherical = true;
	}

	void LateUpdate()
	{		 
		// Does nothing until SetTargetObject has given a target.
		if (targetTransform == null) return;		

		Vector3 targetEulerAngles = targetTransform.eulerAngles;
		Vector3 targetPosition    = targetTransform.position;
		Vector3 targetUp          = targetTransform.up;
		Vector3 targetRight       = targetTransform.right;		

		cameraZoom = Mathf.SmoothDamp(cameraZoom, targetZoom, ref smoothZoomVelocity, zoomSmoothTime);

		float azimuth = targetAzimuth;		
		// The damper runs when there is no rotate input (azimuth unchanged) and the vehicle is
		// faster than minVelocity. After a 2 second wait, azimuth eases toward 0.
		if (prevAzimuth == azimuth && targetVehicle.velocity > minVelocity)
		{
            if (damperTriggerTime > 0.0f)
            {
                damperTriggerTime -= Time.deltaTime;
			} 
			else
			{
                azimuth = Mathf.SmoothDampAngle(azimuth, 0, ref damperVelocity, damperTime);	
			}
		}
		else
		{
			// Any rotate input or a drop in speed restarts the 2 second wait.
			damperTriggerTime = 2.0f;
		}
		prevAzimuth   = azimuth;
		targetAzimuth = azimuth;

		// rotation
		Vector3 cameraPosition = targetPosition;
		// The base offset is in the target's frame; with the defaults it is 2.85 up and 6.88 back.
		cameraPosition += targetUp * height;
		cameraPosition += targetTransform.forward * -distance;

		cameraAzimuth1 = Mathf.SmoothDampAngle(cameraAzimuth1, targetAzimuth, ref smoothAzimuth1Velocity, smoothTime);
		cameraAzimuth2 = Mathf.SmoothDampAngle(cameraAzimuth2, targetEulerAngles.y, ref smoothAzimuth2Velocity, smoothTime);		
		// cameraAzimuth2 trails the target's yaw, so the gap between them swings the camera back
		// behind after a turn. For example, yaw 90, lagged 80 and user offset 0 give -10.
		azimuth        = cameraAzimuth1 + cameraAzimuth2 - targetEulerAngles.y;

		float altitude = Mathf.SmoothDampAngle(cameraAltitude, -targetAltitude, ref smoothAltitudeVelocity, smoothTime);	
		Vector3 cameraAngles = cameraTransform.eulerAngles;
		// Near the pitch limits, altitude can no longer move further out. The target is set 10
		// degrees back inside the limit and the velocity is zeroed. For example, altitude stuck at
		// 65 aims for 55.
		if (cameraAngles.x >= 70.0f)
		{
            if (altitude > cameraAltitude)
            {
            	altitude = cameraAltitude;
		        targetAltitude = -(altitude - 10.0f);
				smoothAltitudeVelocity = 0.0f;
			}	
			else
			{
				cameraAltitude = altitude;
			}	
		}
		else if (cameraAngles.x <= 5.0f)
		{
			if (altitude < cameraAltitude)
			{
				altitude = cameraAltitude;
		        targetAltitude = -(altitude + 10.0f);
				smoothAltitudeVelocity = 0.0f;
			}
			else
			{
				cameraAltitude = altitude;
			}		
		}   
		else 
		{
			cameraAltitude = altitude;
		}
		
		// Rotates the offset around the target, first by altitude about the target's right axis
		// and then by azimuth about world up.
		cameraPosition = Quaternion.AngleAxis(azimuth, Vector3.up) * 
		               Quaternion.AngleAxis(altitude, targetRight) * (cameraPosition - targetPosition); 
		cameraPosition += targetPosition;					 

		Vector3 lookAtPosition = targetPosition + targetUp * lookAtHeight;

		// zoom
		Vector3 direction = cameraPosition - lookAtPosition;
		direction.Normalize();			
		// Positive zoom moves the camera away from the look-at point; OnCameraZoom keeps it within
		// -2 to 5.
		cameraPosition += direction * cameraZoom;

		cameraTransform.position = cameraPosition;
		cameraTransform.LookAt(lookAtPosition, Vector3.up);

		if (interpolator != 1.0f)
		{
            // The blend runs for one second, eased by SmoothStep, from the saved pose to the pose
            // computed this frame.
            interpolator = Mathf.Clamp01(interpolator + Time.deltaTime * 1.0f);
            float t = Mathf.SmoothStep(0.0f, 1.0f, interpolator);

            cameraTransform.position = Vector3.Lerp(sourcePosition, cameraTransform.position, t); 
            cameraTransform.rotation = Quaternion.Slerp(sourceRotation, cameraTransform.rotation, t); 		
		}
	}

	void OnEnable() 
	{		
		InputManager.onCameraZoom += new InputManager.CameraZoomHandler(OnCameraZoom);	
		InputManager.onCameraRotate += new InputManager.CameraRotateHandler(OnCameraRotate);			
	}

	void OnDisable() 
	{	
		InputManager.onCameraZoom -= new InputManager.CameraZoomHandler(OnCameraZoom);
		InputManager.onCameraRotate -= new InputManager.CameraRotateHandler(OnCameraRotate);
	}

	void OnCameraZoom(float zoom)
	{
        targetZoom = Mathf.Clamp(targetZoom + zoom, -2.0f, 5.0f);
	}

	void OnCameraRotate(float azm, float alt)
	{
		// Saving the old azimuth makes LateUpdate see a change, which restarts the damper wait.
		prevAzimuth     = targetAzimuth;
		targetAzimuth   = Extension.ClampAngle(targetAzimuth + azm);
      	targetAltitude  = Mathf.Clamp(targetAltitude + alt, -70.0f, 5.0f);
	}

	public GameObject GetTargetObject()
	{
		return targetObject;
	}

	public void SetTargetObject(GameObject obj)
	{
		if (targetObject == obj) return;

		Transform objTransform = obj.transform;

		targetObject = obj;
		targetTransform = objTransform;
	
		// Without a VehicleCamera the previous distance, height and look height stay in use.
		VehicleCamera vehicleCamera = targetObject.GetComponent<VehicleCamera>();
        if (vehicleCamera != null) 
		{
            distance = vehicleCamera.distance;
            height = vehicleCamera.height;
            lookAtHeight = vehicleCamera.lookAtHeight;
		}

        Vehicle vehicle = null;
        // Walks up the parents until a Vehicle is found or the root is reached.
        while (true) 
		{
            vehicle = obj.GetComponent<Vehicle>();
            if (vehicle != null) break;

            objTransform = obj.transform.parent;					
            if (objTransform == null) break;

            obj = objTransform.gameObject;
		}

        // Blends only when the new object belongs to the same vehicle as the current target;
        // otherwise the camera jumps.
        if (targetVehicle != null && targetVehicle == vehicle) 
		{			
	        sourcePosition = cameraTransform.position;			
	        sourceRotation = cameraTransform.rotation;		
	         
			interpolator  = 0.0f;
		}
		
		// Zoom velocity and cameraZoom are not reset, so the zoom eases from its current value
		// toward 0.
		smoothAltitudeVelocity = 0.0f;
		smoothAzimuth1Velocity = 0.0f;
		smoothAzimuth2Velocity = 0.0f;
		smoothAltitudeVelocity = 0.0f;
		cameraAltitude    = 0.0f;
		cameraAzimuth1    = 0.0f;
		cameraAzimuth2    = 0.0f;
		targetAzimuth     = 0.0f;
		prevAzimuth       = 0.0f;
		targetAltitude    = 0.0f;
		targetZoom        = 0.0f;

		targetVehicle = vehicle;
		// The damper speed is at least 15, or a quarter of the top speed: 100 gives 25, 40 gives
		// 15.
		minVelocity   = Mathf.Max(15.0f, vehicle.vehicleMaxSpeed * 0.25f);
	}
}
