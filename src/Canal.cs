/*
 * Holds the state of one canal within a manhole task. Start caches the Manhole and Trigger
 * children, and Reset puts them back to manhole shown and trigger hidden. SetReady reports the
 * canal to its ManholeTask.
 */
using UnityEngine;
using System;

public class Canal : StorableObject
{
    GameObject manholeObject;
    GameObject triggerObject;

    [NonSerialized]
    public bool enterFlag;
    [NonSerialized]
    public bool activeFlag;
    [NonSerialized]
    public bool readyFlag;

    [NonSerialized]
    public ManholeTask manholeTask = null;

    void Start()
    {
        manholeObject = transform.FindChild("Manhole").gameObject;
        triggerObject = transform.FindChild("Trigger").gameObject;
    }

	public override void Reset()
    {
        manholeObject.SetActive(true);
        triggerObject.SetActive(false);
        enterFlag = false;
        readyFlag = false;

        base.Restore();
    }

    public void SetCurrent(bool active)
    {
        activeFlag = active;
    }

    /// <summary>
    /// readyFlag makes the report happen only once until Reset clears it, and manholeTask must be
    /// assigned before this runs.
    /// </summary>
    public void SetReady()
    {
        if (!readyFlag) {
            readyFlag = true;
            activeFlag = false;
            manholeTask.HandleReadyCanal(this);
        }
    }
}
