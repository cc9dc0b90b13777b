/*
 * Base component for a mission step. It stays inactive after Awake until StartTask activates it.
 * Starting places or restores each vehicle according to the inspector settings, activates the
 * children, shows the map points and sends OnStartTask. Subclasses react through SendMessage hooks
 * with matching private method names, not overrides. Success stores vehicles through GameManager
 * before sending OnSuccessed; failure only sets a flag and sends OnFailed. ResetTask clears the
 * failure and places the vehicles again. Title, description and fail text are localized keys built
 * from the parent's name and this object's name.
 */
using UnityEngine;
using System.Collections;

public class Task : MonoBehaviour {
	public Transform mapPoint1;
	public Transform mapPoint2;

	/// <summary>
	/// With None, starting or resetting leaves the current vehicle unchanged.
	/// </summary>
	public VehicleType startVehicle = VehicleType.None;

	#region private Fields

	/// <summary>
	/// When set, the forklift is moved here after an optional reset. When null, forkliftReset
	/// chooses between ResetVehicle and RestoreVehicle. The other vehicle pairs work the same way.
	/// </summary>
	public Transform forkliftTransform;

	public bool forkliftReset = true;

	public Transform flatbedTransform;

	public bool flatbedReset = true;

	public Transform platformTransform;

	public bool platformReset = true;

	public Transform flusherTransform;

	public bool flusherReset = true;

	public Transform garbageTransform;

	public bool garbageReset = true;

	public Transform roadCleanerTransform;

	public bool roadCleanerReset = true;

	#endregion

	/// <summary>
	/// Cached in Awake; the start and stop paths iterate its children.
	/// </summary>
	private Transform	cachedTransform;
	private bool		failedFlag		= false;
	private bool		successedFlag	= false;

	[System.NonSerialized]
	public Mission		owningMission;

	public string title {
		// The key is "<parent name>.<object name>.Title", so the task object needs a parent.
		get { return StringTable.GetString( transform.parent.gameObject.name + "." + gameObject.name + ".Title" ); }
	}

	public string description {
		get { return StringTable.GetString( transform.parent.gameObject.name + "." + gameObject.name + ".Desc" ); }
	}

	public string fail {
		// Random.Range with int arguments excludes the upper bound, so the suffix is 1 or 2.
		get { return StringTable.GetString( transform.parent.gameObject.name + "." + gameObject.name + ".Fail." + Random.Range( 1, 3 ) ); }
	}

	public bool successed {
		// Failure overrides success. Nothing here clears successedFlag, so once set, the task
		// reads as succeeded unless it fails.
		get { return successedFlag && ( failedFlag == false ); }
	}

	public bool failed {
		get { return failedFlag; }
	}

	void Awake() {
		cachedTransform = transform;
		failedFlag    = false;

		gameObject.SetActive( false );
	}

	#region Common sub routines

	void RestoreVehicles() {
		// Forklift

		if( forkliftTransform != null ) {
			if( forkliftReset ) {
				GameManager.ResetVehicle( VehicleType.Forklift );
			}

			// When both a placement and a reset are set, the placement is applied after
			// ResetVehicle.
			GameManager.SetVehicleTransform(
				VehicleType.Forklift,
				forkliftTransform.position,
				forkliftTransform.rotation );
		}
		else if( forkliftReset ) {
			GameManager.ResetVehicle( VehicleType.Forklift );
		}
		else {
			GameManager.RestoreVehicle( VehicleType.Forklift );
		}

		// Flatbed

		if( flatbedTransform != null ) {
			if( flatbedReset ) {
				GameManager.ResetVehicle( VehicleType.Flatbed );
			}

			GameManager.SetVehicleTransform(
				VehicleType.Flatbed,
				flatbedTransform.position,
				flatbedTransform.rotation );
		}
		else if( flatbedReset ) {
			GameManager.ResetVehicle( VehicleType.Flatbed );
		}
		else {
			GameManager.RestoreVehicle( VehicleType.Flatbed );
		}

		// Platform

		if( platformTransform != null ) {
			if( platformReset ) {
				GameManager.ResetVehicle( VehicleType.Platform );
			}

			GameManager.SetVehicleTransform(
				VehicleType.Platform,
				platformTransform.position,
				platformTransform.rotation );
		}
		else if( platformReset ) {
			GameManager.ResetVehicle( VehicleType.Platform );
		}
		else {
			GameManager.RestoreVehicle( VehicleType.Platform );
		}

		// Flusher

		if( flusherTransform != null ) {
			if( flusherReset ) {
				GameManager.ResetVehicle( VehicleType.Flusher );
			}

			GameManager.SetVehicleTransform(
				VehicleType.Flusher,
				flusherTransform.position,
				flusherTransform.rotation );
		}
		else if( flusherReset ) {
			GameManager.ResetVehicle( VehicleType.Flusher );
		}
		else {
			GameManager.RestoreVehicle( VehicleType.Flusher );
		}

		// Garbage

		if( garbageTransform != null ) {
			if( garbageReset ) {
				GameManager.ResetVehicle( VehicleType.Garbage );
			}

			GameManager.SetVehicleTransform(
				VehicleType.Garbage,
				garbageTransform.position,
				garbageTransform.rotation );
		}
		else if( garbageReset ) {
			GameManager.ResetVehicle( VehicleType.Garbage );
		}
		else {
			GameManager.RestoreVehicle( VehicleType.Garbage );
		}

		// RoadCleaner

		if( roadCleanerTransform != null ) {
			if( roadCleanerReset ) {
				GameManager.ResetVehicle( VehicleType.RoadCleaner );
			}

			GameManager.SetVehicleTransform(
				VehicleType.RoadCleaner,
				roadCleanerTransform.position,
				roadCleanerTransform.rotation );
		}
		else if( roadCleanerReset ) {
			GameManager.ResetVehicle( VehicleType.RoadCleaner );
		}
		else {
			GameManager.RestoreVehicle( VehicleType.RoadCleaner );
		}

		if( startVehicle != VehicleType.None ) {
			// Switches to the start vehicle only after every vehicle has been placed.
			GameManager.ChangeVehicle( startVehicle );
		}
	}

	IEnumerator CoroutineStartTask() {
		RestoreVehicles();

		// Waits for a physics step and the end of the frame before activating children and sending
		// OnStartTask.
		yield return new WaitForFixedUpdate();

		yield return new WaitForEndOfFrame();

		foreach( Transform child in cachedTransform ) {
			child.gameObject.SetActive( true );
		}

		GameManager.HideMapPoints();

		if( mapPoint1 != null ) {
			GameManager.ShowMapPoint1( mapPoint1.position );
		}

		if( mapPoint2 != null ) {
			GameManager.ShowMapPoint2( mapPoint2.position );
		}

		SendMessage( "OnStartTask", SendMessageOptions.DontRequireReceiver );

		enabled = true;
	}

	IEnumerator CoroutineResetTask() {
		failedFlag    = false;

		RestoreVehicles();

		yield return new WaitForFixedUpdate();

		SendMessage( "OnResetTask", SendMessageOptions.DontRequireReceiver );
	}

	#endregion

	#region Method to be called by mission

	public void Initilize() {
		// Subclasses call this from Start to disable the component; StartTask enables it again.
		enabled = false;
	}

	public void StartTask() {
		enabled = true;
		gameObject.SetActive( true );

		failedFlag    = false;

		StartCoroutine( "CoroutineStartTask" );
	}

	public void StopTask() {
		GameManager.HideMapPoints();

		foreach( Transform child in cachedTransform ) {
			child.gameObject.SetActive( false );
		}

		enabled = false;
		gameObject.SetActive( false );

		SendMessage( "OnStopTask", SendMessageOptions.DontRequireReceiver );
	}

	public void ResetTask() {
		StartCoroutine( "CoroutineResetTask" );
	}

	public void SetSuccessed() {
		successedFlag = true;

		// Vehicles are stored before the OnSuccessed hook runs.
		GameManager.StoreVehicles();

		SendMessage( "OnSuccessed", SendMessageOptions.DontRequireReceiver );
	}

	public void SetFailed() {
		failedFlag = true;

		SendMessage( "OnFailed", SendMessageOptions.DontRequireReceiver );
	}

	#endregion
}
