/*
 * Leads the flusher through targetCanals in list order, with one canal current at a time. Canals
 * report back through HandleReadyCanal. After all are reported, the player is told to switch to
 * drive mode, and a 2-second poll succeeds once the flusher is in drive mode. Start, reset, stop,
 * success and failure each stop that poll and clear the current marks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManholeTask : Task
{
	public List<Canal> targetCanals;

	List<Canal> readyCanals = new List<Canal>();
    Flusher flusherVehicle;

    // Use this for initialization
    void Start()
    {
        Initilize();

        foreach (Canal c in targetCanals)
        {
            c.manholeTask = this;
        }

        flusherVehicle = GameManager.FindVehicle(VehicleType.Flusher).GetComponent<Flusher>();
    }

    IEnumerator CheckDriveMode()
    {
        while (true)
        {
            yield return new WaitForSeconds(2.0f);

            // Both conditions are checked on each poll, so success waits for the flusher to be in
            // drive mode.
            if (readyCanals.Count == targetCanals.Count && flusherVehicle.driveMode)
            {
                SetSuccessed();
                break;
            }
        }
    }

    void OnStartTask()
    {
		foreach(Canal c in targetCanals)
        {
            c.SetCurrent(false);
        }

        targetCanals[0].SetCurrent(true);
        // mapPoint1 comes from Task; it is moved to the first canal, which is the only one made
        // current.
        mapPoint1.position = targetCanals[0].position;

        // Stopping the poll and clearing readyCanals here drops state left from an earlier run, so
        // the task cannot succeed straight away.
        StopCoroutine("CheckDriveMode");
        readyCanals.Clear();
        GameManager.PickEnable(true);
    }

    void OnResetTask()
    {
        StopCoroutine("CheckDriveMode");
        readyCanals.Clear();

        foreach(Canal c in targetCanals)
        {
            c.SetCurrent(false);
        }

        targetCanals[0].SetCurrent(true);
        mapPoint1.position = targetCanals[0].position;
        GameManager.PickEnable(true);
    }

    void OnStopTask()
    {
		foreach(Canal c in targetCanals)
        {
            c.SetCurrent(false);
        }

        GameManager.PickEnable(false);
        StopCoroutine("CheckDriveMode");
    }

    void OnSuccessed()
    {
        StopCoroutine("CheckDriveMode");

		foreach(Canal c in targetCanals)
        {
            c.SetCurrent(false);
        }

        GameManager.PickEnable(false);
    }

    void OnFailed()
    {
        StopCoroutine("CheckDriveMode");
        foreach(Canal c in targetCanals)
        {
            c.SetCurrent(false);
        }

        readyCanals.Clear();
    }

    public void HandleReadyCanal(Canal canal)
    {
        bool isNewTarget = false;
        int idx = 0;

        // Canals not in targetCanals leave isNewTarget false and are ignored; idx ends as the
        // reported canal's position in the list.
        foreach(Canal c in targetCanals)
        {
            if (c == canal)
            {
                isNewTarget = true;
                break;
            }

            ++idx;
        }

        if (isNewTarget)
        {
            // already reported?
            foreach(Canal c in readyCanals)
            {
                if (c == canal)
                {
                    isNewTarget = false;
                    break;
                }
            }

            if (isNewTarget)
            {
                readyCanals.Add(canal);

                if (readyCanals.Count == targetCanals.Count)
                {
					GameManager.ShowInfoMessage(StringTable.GetString("Task.DriveMode"), 5.0f);
                    StartCoroutine("CheckDriveMode");
                }
				else
				{
					// The next current canal follows the reported one, not the ready count; e.g.
					// reporting index 0 of three makes index 1 current.
					++idx;
                    targetCanals[idx].SetCurrent(true);
                    GameManager.ShowMapPoint1(targetCanals[idx].position);
					GameManager.ShowInfoMessage(StringTable.GetString("Task.NextManhole"), 5.0f);
                }
            }
        }
    }
}
