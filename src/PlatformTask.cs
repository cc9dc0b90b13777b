/*
 * Makes the platform vehicle visit each PlatformTaskTrigger in list order. Only the next trigger
 * is enabled and marked on the map, and reaching it enables the following one. Once all are
 * reached, a coroutine polls every two seconds until the platform is in drive mode, then succeeds.
 * readyTriggers holds the triggers reached so far and is cleared on start, reset and failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformTask : Task {
	public List<PlatformTaskTrigger>	targetTriggers;

	private List<PlatformTaskTrigger>	readyTriggers = new List<PlatformTaskTrigger>();
	private Platform					platformVehicle = null;

	void Start () {
		Initilize();

		foreach( PlatformTaskTrigger trigger in targetTriggers ) {
			trigger.platformTask = this;
		}

		platformVehicle = GameManager.FindVehicle( VehicleType.Platform ).GetComponent<Platform>();
	}

	IEnumerator CheckDriveMode() {
		while( true ) {
			yield return new WaitForSeconds( 2.0f );

			if( readyTriggers.Count == targetTriggers.Count && platformVehicle.driveMode ) {
				SetSuccessed();
				break;
			}
		}
	}

	/// <summary>
	/// Returns true, and plays the repair sound, only when a listed trigger not yet reached either
	/// completes the set or enables the next trigger. For example, reaching index 0 of three
	/// enables index 1. Unlisted or repeated triggers return false.
	/// </summary>
	public bool HandleTriggerEnter( PlatformTaskTrigger trigger ) {
		bool playSound = false;

		bool found = false;
		int  i     = 0;

		foreach( PlatformTaskTrigger t in targetTriggers ) {
			if( t == trigger ) {
				found = true;
				break;
			}

			// After the loop, i is the trigger's index in targetTriggers.
			i++;
		}

		if( found ) {
			foreach( PlatformTaskTrigger t in readyTriggers ) {
				if( t == trigger ) {
					found = false;
					break;
				}
			}

			if( found ) {
				readyTriggers.Add( trigger );
				trigger.EnableTrigger( false );

				if( readyTriggers.Count == targetTriggers.Count ) {
					playSound = true;

					StartCoroutine( "CheckDriveMode" );
				}
				else {
					i++;

					// If the next trigger is already active, nothing is shown and the method
					// returns false.
					if( targetTriggers[i].gameObject.activeSelf == false ) {
						targetTriggers[i].EnableTrigger( true );
						GameManager.ShowMapPoint1( targetTriggers[i].transform.position );

						playSound = true;
					}
				}
			}
		}

		if( playSound ) {
			GameManager.PlayRepairSound();
		}

		return playSound;
	}

	void OnStartTask() {
		int i = 0;

		foreach( PlatformTaskTrigger t in targetTriggers ) {
			if( i == 0 ) {
				t.EnableTrigger( true );
				GameManager.ShowMapPoint1( t.transform.position );
			}
			else {
				t.EnableTrigger( false );
			}

			i++;
		}

		StopCoroutine( "CheckDriveMode" );

		readyTriggers.Clear();
	}

	void OnResetTask() {
		StopCoroutine( "CheckDriveMode" );

		readyTriggers.Clear();

		// Each trigger is reset, which also puts its show/hide objects back, before the first one
		// is enabled again. This needs at least one target trigger.
		for( int i = targetTriggers.Count - 1; i >= 0; i-- ) {
			targetTriggers[i].ResetTrigger();
		}

		targetTriggers[0].EnableTrigger( true );
		GameManager.ShowMapPoint1( targetTriggers[0].transform.position );
	}

	void OnStopTask() {
		foreach( PlatformTaskTrigger t in targetTriggers ) {
			t.EnableTrigger( false );
		}

		StopCoroutine( "CheckDriveMode" );
	}

	void OnSuccessed() {
		StopCoroutine( "CheckDriveMode" );

		foreach( PlatformTaskTrigger t in targetTriggers ) {
			t.EnableTrigger( false );
		}
	}

	void OnFailed() {
		StopCoroutine( "CheckDriveMode" );

		foreach( PlatformTaskTrigger t in targetTriggers ) {
			t.EnableTrigger( false );
		}

		readyTriggers.Clear();
	}
}
