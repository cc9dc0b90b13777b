/*
 * Passes its trigger events to the TransportTask. Stay events go through the enter handler, so
 * cargo already inside is checked again. It starts disabled until the task enables it.
 */
using UnityEngine;

public class TransportTaskTrigger : MonoBehaviour {
	[System.NonSerialized]
	public TransportTask transportTask;

	void Awake() {
		EnableTrigger( false );
	}

	void OnTriggerEnter( Collider other ) {
		transportTask.HandleTriggerEnter( other );
	}

	void OnTriggerStay( Collider other ) {
		transportTask.HandleTriggerEnter( other );
	}

	void OnTriggerExit( Collider other ) {
		transportTask.HandleTriggerExit( other );
	}

	public void EnableTrigger( bool enable ) {
		collider.enabled = enable;
		gameObject.SetActive( enable );
	}
}
