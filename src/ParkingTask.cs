/*
 * Links a parking trigger, and an optional fail trigger, to this task and manages them as the task
 * starts, resets, stops and fails. Start and reset clear and enable the parking trigger, enable
 * the fail trigger if present, and move the map point to the parking spot. Stop and failure clear
 * and disable them, and stop also empties the info message.
 */
using UnityEngine;

public class ParkingTask : Task {
    public ParkingTaskTrigger parkingTrigger;
    public ParkingTaskTrigger failTrigger;
    public string parkingInfo = string.Empty;
    public float parkingTime = 0.0f;
    public bool matchForwardAxis = false;

	// Use this for initialization
	void Start ()
    {
        Initilize();
        parkingTrigger.parkingTask = this;

        // failTrigger is optional, so every use of it is null-checked.
        if (failTrigger != null)
        {
            failTrigger.parkingTask = this;
        }
	}

    void OnStartTask()
    {
        OnResetTask();
    }

    void OnResetTask()
    {
        parkingTrigger.ResetTrigger();
        parkingTrigger.EnableTrigger(true);

        if (failTrigger != null)
        {
            failTrigger.EnableTrigger(true);
        }

        mapPoint1.position = parkingTrigger.transform.position;
        GameManager.ShowMapPoint1(parkingTrigger.transform.position);
    }

    void OnStopTask()
    {
        parkingTrigger.ResetTrigger();
        parkingTrigger.EnableTrigger(false);

        if (failTrigger != null)
        {
            failTrigger.EnableTrigger(false);
        }

        GameManager.ShowInfoMessage(string.Empty, 0);
    }

    void OnFailed()
    {
        parkingTrigger.ResetTrigger();
        parkingTrigger.EnableTrigger(false);

        if (failTrigger != null)
        {
            failTrigger.EnableTrigger(false);
        }
    }
}
