/*
 * Tracks how the road cleaner cleans every dirt patch under dirtGroup. Start collects and stores
 * each child Dirt and finds the cleaner. While the task is unfinished and the cleaner is in clean
 * mode, each frame fades patches near its left and right cleaning points, and the task succeeds
 * once all patches are marked clean. Reset restores every patch and empties the clean list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DirtTask : Task
{
    public Transform dirtGroup;

    List<Dirt> dirtObjects = new List<Dirt>();
    List<Dirt> readyObjects = new List<Dirt>();
    RoadCleaner roadCleanerVehicle;

    // Use this for initialization
    void Start()
    {
        Initilize();

        dirtObjects.Clear();

        foreach (Transform t in dirtGroup)
        {
            Dirt d = t.GetComponent<Dirt>();
            d.dirtTask = this;
            d.Store();
            dirtObjects.Add(d);
        }

        roadCleanerVehicle = GameManager.FindVehicle(VehicleType.RoadCleaner).GetComponent<RoadCleaner>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!successed && roadCleanerVehicle.cleanMode)
        {
            Vector3 p1 = roadCleanerVehicle.TargetPositionLeft;
            Vector3 p2 = roadCleanerVehicle.TargetPositionRight;
            foreach (Dirt dirt in dirtObjects)
            {
                // The fade strength is 1 − d²/r² with r = 0.75·scale, so it is 1 at the centre and
                // 0 at the edge; e.g. scale 2 and distance 0.75 give r² = 2.25, d² = 0.5625 and
                // strength 0.75, so transparency falls by 1.875 per second.
                float radius = dirt.scale * 0.75f;
                float radiusSqr = radius * radius;
                if (dirt.transparency != 0.0f)
                {
                    float mag = 1.0f - (Vector3.SqrMagnitude(p1 - dirt.position) / radiusSqr);
                    if (mag > 0.0f)
                    {
                        float tr = Mathf.Clamp01(dirt.transparency - (Time.deltaTime * mag * 2.5f));
                        dirt.transparency = tr;
                        // At or below 0.3 the patch snaps to 0 and is added once; a zero
                        // transparency skips both blocks afterwards, so it is never added again.
                        if (tr <= 0.3f)
                        {
                            dirt.transparency = 0.0f;
                            readyObjects.Add(dirt);
                        }
                    }
                }

                if (dirt.transparency != 0.0f)
                {
                    float mag = 1.0f - (Vector3.SqrMagnitude(p2 - dirt.position) / radiusSqr);
                    if (mag > 0.0f)
                    {
                        float tr = Mathf.Clamp01(dirt.transparency - (Time.deltaTime * mag * 2.5f));
                        dirt.transparency = tr;
                        if (tr <= 0.3f)
                        {
                            dirt.transparency = 0.0f;
                            readyObjects.Add(dirt);
                        }
                    }
                }
            }

            if (readyObjects.Count == dirtObjects.Count)
            {
                SetSuccessed();
            }
        }
    }

    void OnStartTask()
    {
        OnResetTask();
    }

    void OnResetTask()
    {
        foreach (Dirt dirt in dirtObjects)
        {
            dirt.Reset();
        }

        readyObjects.Clear();
    }

    void OnSuccessed()
    {

    }

    void OnFailed()
    {
    }
}
