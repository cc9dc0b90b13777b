/*
 * Guides the vehicle through an ordered list of checkpoints, with only one enabled and marked on
 * the map at a time. Each report from a checkpoint enables the next one, and the report from the
 * last one completes the task; stopping hides all checkpoints and map points.
 */
using UnityEngine;
using System.Collections.Generic;

public class DriveTask : Task
{
    public List<DriveTaskTrigger> driveTriggers;

    // Use this for initialization
    void Start()
    {
        Initilize();

        foreach (DriveTaskTrigger trigger in driveTriggers)
        {
            trigger.driveTask = this;
        }
    }

    public void HandleTriggerEnter(DriveTaskTrigger trigger)
    {
        trigger.EnableTrigger(false);

        int idx = 0;
        foreach (DriveTaskTrigger t in driveTriggers)
        {
            if (t == trigger)
                break;

            idx++;
        }

        // Moves to the position after the reported trigger; e.g. with three triggers, a report
        // from index 1 enables index 2, and one from index 2 reaches Count and succeeds.
        idx++;
        if (idx == driveTriggers.Count)
        {
            SetSuccessed();
        }
        else
        {
            DriveTaskTrigger t = driveTriggers[idx];
            t.EnableTrigger(true);
            GameManager.ShowMapPoint1(t.transform.position);
        }
    }

    void OnStartTask()
    {
        OnResetTask();
    }

    void OnResetTask()
    {
        int i = 0;
        foreach (DriveTaskTrigger trigger in driveTriggers)
        {
            trigger.ResetTrigger();
            if (i == 0)
            {
                trigger.EnableTrigger(true);
                GameManager.ShowMapPoint1(trigger.transform.position);
            }
            else
            {
                trigger.EnableTrigger(false);
            }

            i++;
        }
    }

    void OnStopTask()
    {
        foreach (DriveTaskTrigger trigger in driveTriggers)
        {
            trigger.gameObject.SetActive(false);
        }

        GameManager.HideMapPoints();
    }
}
