/*
 * A checkpoint that reports to its DriveTask when the task's start vehicle enters it. A plain
 * checkpoint reports at once, after an optional message. A parking checkpoint instead prompts the
 * driver to stop and polls the vehicle's speed until it is zero, and leaving the zone cancels that
 * wait. Disabling the checkpoint deactivates its whole object.
 */
using UnityEngine;
using System.Collections;

public class DriveTaskTrigger : MonoBehaviour
{
    public string infoMessage = string.Empty;
    public bool parking;

	[System.NonSerialized]
	public DriveTask driveTask;

    bool parkingCheckFlag;
    Vehicle parkingVehicle;

    void Awake()
    {
        EnableTrigger(false);
    }

    void OnTriggerEnter(Collider other)
    {
        Transform t = other.transform.parent;
        if (t != null)
        {
            GameVehicle v = t.GetComponent<GameVehicle>();
            if (v != null)
            {
                if (v.vehicleType == driveTask.startVehicle)
                {
                    if (parking)
                    {
                        // parkingCheckFlag keeps repeated enter events from starting a second
                        // CheckParking coroutine while one is already running.
                        if (!parkingCheckFlag)
                        {
                            if (infoMessage != string.Empty)
                            {
                                GameManager.ShowInfoMessage(StringTable.GetString(infoMessage), 10.0f);
                            }
                            else
                            {
                                GameManager.ShowInfoMessage(StringTable.GetString("Task.StopVehicle"), 10.0f);
                            }

                            // The Vehicle is taken from the same object as the GameVehicle so that
                            // its speed can be polled.
                            parkingVehicle = v.GetComponent<Vehicle>();
                            parkingCheckFlag = true;
                            StartCoroutine("CheckParking");
                        }
                    }
                    else
                    {
                        if (infoMessage != string.Empty)
                        {
                            GameManager.ShowInfoMessage(StringTable.GetString(infoMessage), 10.0f);
                        }

                        driveTask.HandleTriggerEnter(this);
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (parking)
        {
            Transform t = other.transform.parent;
            if (t != null)
            {
                GameVehicle v = t.GetComponent<GameVehicle>();
                if (v != null)
                {
                    if (v.vehicleType == driveTask.startVehicle)
                    {
                        ResetTrigger();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks every 2 seconds; the speed must be exactly 0.0, and each nonzero reading shows the
    /// stop prompt again. It ends after reporting or when the vehicle reference has been cleared.
    /// </summary>
    IEnumerator CheckParking()
    {
        while (true)
        {
            yield return new WaitForSeconds(2.0f);

            if (parkingVehicle == null)
                break;

            if (parkingVehicle.absoluteVelocity == 0.0f)
            {
                GameManager.ShowInfoMessage(string.Empty, 0);
                driveTask.HandleTriggerEnter(this);
                break;
            }
            else
            {
                GameManager.ShowInfoMessage(StringTable.GetString("Task.StopVehicle"), 10.0f);
            }
        }
    }

    public void EnableTrigger(bool enable)
    {
        collider.enabled = enable;
        gameObject.SetActive(enable);
    }

    /// <summary>
    /// Cancels a pending parking check, stopping the coroutine by the same name it was started
    /// with, and releases driveLocked on the remembered vehicle; DriveTask calls this on every
    /// trigger when the task resets.
    /// </summary>
    public void ResetTrigger()
    {
        if (parkingCheckFlag)
        {
            parkingCheckFlag = false;
            StopCoroutine("CheckParking");
            GameManager.ShowInfoMessage(string.Empty, 0);
        }

        if (parkingVehicle != null)
        {
            parkingVehicle.driveLocked = false;
            parkingVehicle = null;
        }
    }
}
