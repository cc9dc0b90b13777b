/*
 * Checks that the start vehicle passes a list of trigger zones in list order, failing on any cone
 * hit before success. Start links every cone and trigger back to this task and stores each cone;
 * start and reset restore the cones, rewind the index and re-enable every trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConeTask : Task {
	public List<Cone> coneObjects;
	public List<ConeTaskTrigger> coneTriggers;
    int triggerIndex;

    // Use this for initialization
    void Start ()
    {
        Initilize();

        triggerIndex = 0;

        foreach (ConeTaskTrigger trigger in coneTriggers)
        {
            trigger.coneTask = this;
        }

        foreach (Cone cone in coneObjects)
        {
            cone.coneTask = this;
            cone.Store();
        }
	}

    public void HandleConeCollision()
    {
        if (!successed)
        {
            SetFailed();
        }
    }

    /// <summary>
    /// Each entered trigger is disabled so it counts once; any trigger other than
    /// coneTriggers[triggerIndex] fails the task, e.g. entering the second trigger before the
    /// first.
    /// </summary>
    public void HandleTriggerEnter(ConeTaskTrigger trigger)
    {
        trigger.EnableTrigger(false);

        ConeTaskTrigger t = coneTriggers[triggerIndex];
        if (t == trigger)
        {
            triggerIndex++;
            if (coneTriggers.Count == triggerIndex)
            {
                SetSuccessed();
            }
        }
        else
        {
            SetFailed();
        }
    }

    void OnStartTask()
    {
        OnResetTask();
    }

    void OnResetTask()
    {
        triggerIndex = 0;

        foreach (Cone cone in coneObjects)
        {
            cone.Restore();
        }

        foreach (ConeTaskTrigger trigger in coneTriggers)
        {
            trigger.EnableTrigger(true);
        }
    }
}
