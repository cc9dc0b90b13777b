/*
 * Marks one step of a PlatformTask. When a platform vehicle enters and the task accepts the step,
 * it swaps the hidden and shown objects and may show a localized message.
 */
using UnityEngine;

public class PlatformTaskTrigger : MonoBehaviour {
	public GameObject	showGameObject;
	public GameObject	hideGameObject;

	[System.NonSerialized]
	public PlatformTask	platformTask;

	public string	infoMessage = string.Empty;

	void Awake() {
		EnableTrigger( false );
	}
	
	void OnTriggerEnter( Collider other ) {
		Transform t = other.transform;

		// Walks up the ancestors from the collider's parent and stops at the first GameVehicle,
		// even if that vehicle is not a platform.
		while( true ) {
			t = t.parent;

			if( t == null ) {
				break;
			}

			GameVehicle v = t.GetComponent<GameVehicle>();

			if( v != null ) {
				if( v.vehicleType == VehicleType.Platform ) {
					if( platformTask.HandleTriggerEnter( this ) ) {
						if( hideGameObject ) {
							hideGameObject.SetActive( false );
						}

						if( showGameObject ) {
							showGameObject.SetActive( true );
						}

						if( infoMessage != string.Empty ) {
							GameManager.ShowInfoMessage( StringTable.GetString( infoMessage ), 10.0f );
						}
					}
				}

				break;
			}
		}
	}

	/// <summary>
	/// Unlike EnableTrigger(false), this also shows hideGameObject again and hides showGameObject.
	/// </summary>
	public void ResetTrigger() {
		collider.enabled = false;
		gameObject.SetActive( false );

		if( showGameObject ) {
			showGameObject.SetActive( false );
		}

		if( hideGameObject ) {
			hideGameObject.SetActive( true );
		}
	}

	public void EnableTrigger( bool enable ) {
		collider.enabled = enable;
		gameObject.SetActive( enable );
	}
}
