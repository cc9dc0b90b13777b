/*
 * Detects the task's start vehicle in a trigger volume and checks every two seconds whether it has
 * stopped there. Depending on the ParkingTask settings, a stop succeeds at once, after a held stop
 * lasting parkingTime seconds, or only when the vehicle is aligned with the trigger's forward
 * axis. A trigger flagged failTrigger fails the task on entry instead. Leaving the volume stops
 * the check and releases the drive lock.
 */
using UnityEngine;
using System.Collections;

public class ParkingTaskTrigger : MonoBehaviour {
	public bool failTrigger = false;
	[System.NonSerialized]
	public ParkingTask parkingTask;

	private bool		parkingCheckFlag	= false;
	private Vehicle		parkingVehicle		= null;
	/// <summary>
	/// A value of 0 means the held-stop timer has not started; moving resets it to 0.
	/// </summary>
	private float		parkingStartTime	= 0.0f;

	void Awake() {
		EnableTrigger( false );
	}

	IEnumerator CheckParking() {
		while( true ) {
			yield return new WaitForSeconds( 2.0f );

			if( parkingVehicle == null ) {
				break;
			}

			// Only an exact zero speed counts as stopped.
			if( parkingVehicle.absoluteVelocity == 0.0f ) {
				if( parkingTask.parkingTime != 0.0f ) {
					// The first stopped poll locks driving and starts the timer. With parkingTime
					// 6 and polls every 2 s, success comes on the first poll at least 6 s later,
					// which also unlocks driving.
					if( parkingStartTime == 0.0f ) {
						parkingVehicle.driveLocked = true;
						GameManager.ShowInfoMessage( StringTable.GetString( parkingTask.parkingInfo ), 10.0f );

						parkingStartTime = Time.time;
					}
					else {
						float elapsed = Time.time - parkingStartTime;

						if( elapsed >= parkingTask.parkingTime ) {
							parkingVehicle.driveLocked = false;
							parkingTask.SetSuccessed();

							break;
						}
					}
				}
				else if( parkingTask.matchForwardAxis ) {
					float d = Vector3.Dot( parkingVehicle.transform.forward, gameObject.transform.forward );

					// The dot product must exceed 0.98, so the vehicle faces the trigger's
					// direction within about 11.5 degrees; facing the opposite way fails.
					if( d > 0.98f ) {
						parkingTask.SetSuccessed();

						break;
					}

					GameManager.ShowInfoMessage( parkingTask.fail, 10.0f );
				}
				else {
					parkingTask.SetSuccessed();

					break;
				}
			}
			else {
				GameManager.ShowInfoMessage( StringTable.GetString( "Task.StopVehicle" ), 10.0f );

				parkingStartTime = 0.0f;
			}
		}
	}
 
	void OnTriggerEnter( Collider other ) {
		// Only the collider's direct parent is checked for a GameVehicle.
		Transform t = other.transform.parent;

		if( t != null ) {
			GameVehicle v = t.GetComponent<GameVehicle>();

			if( v != null ) {
				if( v.vehicleType == parkingTask.startVehicle ) {
					if( failTrigger ) {
						parkingTask.SetFailed();
					}
					else if( parkingCheckFlag == false ) {
						GameManager.ShowInfoMessage( StringTable.GetString( "Task.StopVehicle" ), 10.0f );

						parkingVehicle = v.GetComponent<Vehicle>();
						parkingStartTime = 0.0f;
						// The flag stops re-entry from starting a second check coroutine until
						// ResetTrigger clears it.
						parkingCheckFlag = true;

						// The coroutine is started by name so that StopCoroutine("CheckParking")
						// in ResetTrigger can stop it.
						StartCoroutine( "CheckParking" );
					}
				}
			}
		}
	}

	void OnTriggerExit( Collider other ) {
		if( failTrigger == false ) {
			Transform t = other.transform.parent;

			if( t != null ) {
				GameVehicle v = t.GetComponent<GameVehicle>();

				if( v != null ) {
					if( v.vehicleType == parkingTask.startVehicle ) {
						ResetTrigger();
					}
				}
			}
		}
	}

	public void EnableTrigger( bool enable ) {
		collider.enabled = enable;
		gameObject.SetActive( enable );
	}

	public void ResetTrigger() {
		if( parkingCheckFlag ) {
			parkingCheckFlag = false;

			StopCoroutine( "CheckParking" );

			GameManager.ShowInfoMessage( string.Empty, 0.0f );
		}

		if( parkingVehicle != null ) {
			parkingVehicle.driveLocked = false;
			parkingVehicle = null;
		}

		parkingStartTime = 0.0f;
	}
}
