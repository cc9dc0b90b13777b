/*
 * A pickable garbage container with full and empty child models, driven by GarbageTask in two pick
 * steps. While it is active and not ready, a pick hands it to the garbage vehicle. Once it is
 * marked ready, a further pick deactivates it, passes it to UnsetGarbageContainer and, if that
 * call succeeds, tells the task. Reset shows the full model, clears both flags and calls Restore.
 */
using UnityEngine;

public class GarbageContainer : StorableObject {
    [System.NonSerialized]
    public bool activeFlag;

    [System.NonSerialized]
    public bool readyFlag;

    [System.NonSerialized]
    public GarbageTask garbageTask;

    GameObject fullGarbage;
    GameObject emptyGarbage;

    void Awake()
    {
        Transform t = transform;
        // Requires child objects named Full and Empty.
        fullGarbage = t.FindChild("Full").gameObject;
        emptyGarbage = t.FindChild("Empty").gameObject;
    }

    void OnCollisionEnter(Collision collision)
    {
		// A hit from any object whose collider's parent has a GameVehicle is passed to the task,
		// which fails unless it has already succeeded; without a linked task the hit is ignored.
		if (garbageTask) {
			Transform t = collision.collider.transform.parent;
			if (t != null) {
				if (t.GetComponent<GameVehicle> () != null) {
					garbageTask.HandleGarbageContainerCollision ();
				}
			}
		}
    }

    void OnPick()
    {
        if (activeFlag)
        {
            if (!readyFlag)
            {
                GameVehicle vehicle = GameManager.FindVehicle(VehicleType.Garbage);

                Garbage garbage = vehicle.GetComponent<Garbage>();
                if (garbage.SetGarbageContainer(this))
                {
                    GameManager.PlayPickSound();
                }
            }
            else
            {
                activeFlag = false;
                GameVehicle vehicle = GameManager.FindVehicle(VehicleType.Garbage);

                Garbage garbage = vehicle.GetComponent<Garbage>();
                if (garbage.UnsetGarbageContainer(this))
                {
                    GameManager.PlayPickSound();
                    garbageTask.HandleReadyGarbageContainer(this);
                }
            }
        }
    }

    public void SetCurrent()
    {
        activeFlag = true;
    }

    public void SetEmpty()
    {
        emptyGarbage.SetActive(true);
        fullGarbage.SetActive(false);
    }

    public void SetReady()
    {
        readyFlag = true;
    }

    public override void Reset()
    {
        if (emptyGarbage.activeSelf)
        {
            emptyGarbage.SetActive(false);
        }

        if (!fullGarbage.activeSelf)
        {
            fullGarbage.SetActive(true);
        }

        activeFlag = false;
        readyFlag = false;

        Restore();
    }
}
