/*
 * Trigger zone that reports to its ConeTask when the collider's parent carries a GameVehicle
 * matching the task's start vehicle; it starts disabled and only receives entries while its
 * collider is enabled.
 */
using UnityEngine;

public class ConeTaskTrigger : MonoBehaviour {
    [System.NonSerialized]
    public ConeTask coneTask;

    void Awake()
    {
        EnableTrigger(false);
    }

	void OnTriggerEnter (Collider other)
    {
        Transform t = other.transform.parent;
        if (t != null)
        {
            GameVehicle v = t.GetComponent<GameVehicle>();
            if (v != null)
            {
                if (v.vehicleType == coneTask.startVehicle)
                {
                    coneTask.HandleTriggerEnter(this);
                }
            }
        }
    }

    public void EnableTrigger(bool enable)
    {
        collider.enabled = enable;
    }
}
