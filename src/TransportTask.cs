/*
 * Requires each listed cargo to come to rest upright inside the target trigger. Trigger enter and
 * stay both call HandleTriggerEnter, so a cargo inside is checked again on each stay event; exit
 * removes it from readyCargos. The task succeeds once every cargo is counted and straight. It
 * fails as soon as a listed cargo is counted while not straight.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransportTask : Task {
	public List<Cargo>		cargoObjects;
	public TransportTaskTrigger
							targetTrigger;
	public int				infoCount;
	public string			infoText = string.Empty;

	#region Private Fields

	private List<Cargo>		readyCargos = new List<Cargo>();

	#endregion

	void Start () {
		Initilize();

		targetTrigger.transportTask = this;
	}

	public void HandleTriggerEnter( Collider other ) {
		// Only the collider's direct parent is checked for Cargo.
		Transform t = other.transform.parent;

		if( t != null ) {
			Cargo c = t.GetComponent<Cargo>();

			if( c != null ) {
				// Cargo is only considered while HasContact() returns false.
				if( c.HasContact() == false ) {
					bool available = true;

					// Kinematic cargo counts only when its parent Vehicle's speed is exactly zero.
					if( c.rigidbody.isKinematic ) {
						available = false;

						Transform carrierTransform = c.transform.parent;

						if( carrierTransform != null ) {
							Vehicle v = carrierTransform.GetComponent<Vehicle>();

							if( v != null ) {
								if( v.absoluteVelocity == 0.0f ) {
									available = true;
								}
							}
						}
					}

					// Cargo already counted is skipped, so repeated stay events do not count it
					// twice.
					if( available ) {
						foreach( Cargo rc in readyCargos ) {
							if( rc == c ) {
								available = false;
								break;
							}
						}
					}

					if( available ) {
						foreach( Cargo tc in cargoObjects ) {
							if( tc == c ) {
								if( c.straight == false ) {
									SetFailed();
								}
								else {
									readyCargos.Add( c );

									if( readyCargos.Count != cargoObjects.Count ) {
										if( infoText != string.Empty ) {
											// The upper bound is excluded, so with infoCount 4 the
											// suffix is 1 to 3.
											GameManager.ShowInfoMessage( StringTable.GetString( infoText + "." + Random.Range( 1, infoCount ) ), 5.0f );
										}
									}
								}

								break;
							}
						}
					}
				}
			}
		}

		// Runs on every call, even for colliders that are not cargo. With an empty cargoObjects
		// list, the first call succeeds.
		if( readyCargos.Count == cargoObjects.Count ) {
			bool allStraight = true;

			foreach( Cargo tc in cargoObjects ) {
				if( tc.straight == false ) {
					allStraight = false;
					break;
				}
			}

			if( allStraight ) {
				SetSuccessed();
			}
			else {
				SetFailed();
			}
		}
	}

	public void HandleTriggerExit( Collider other ) {
		Transform t = other.transform.parent;

		if( t != null ) {
			Cargo c = t.GetComponent<Cargo>();

			if( c != null ) {
				foreach( Cargo tc in cargoObjects ) {
					if( tc == c ) {
						// Remove does nothing if the cargo was never counted.
						readyCargos.Remove( c );
						break;
					}
				}
			}
		}
	}

	void OnStartTask() {
		foreach( Cargo c in cargoObjects ) {
			c.gameObject.SetActive( true );
			// Stores each cargo's start state so that OnResetTask's Restore can return it there.
			c.GetComponent<StorableObject>().Store();
		}

		targetTrigger.EnableTrigger( true );

		readyCargos.Clear();
	}

	void OnResetTask() {
		readyCargos.Clear();

		foreach( Cargo c in cargoObjects ) {
			c.GetComponent<StorableObject>().Restore();
		}

		targetTrigger.EnableTrigger( true );
	}

	void OnStopTask() {
		targetTrigger.EnableTrigger( false );
	}

	void OnSuccessed() {
		foreach( Cargo c in cargoObjects ) {
			c.GetComponent<StorableObject>().Store();
		}

		targetTrigger.EnableTrigger( false );
	}

	void OnFailed() {
		targetTrigger.EnableTrigger( false );

		readyCargos.Clear();
	}
}
