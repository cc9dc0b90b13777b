/*
 * Runs garbage collection in ordered groups: each Transform in garbageGroups holds containers as
 * children, which Start collects per group. Starting or resetting enables picking, activates only
 * the first group and marks it on the map. Each returned container triggers a check of the current
 * group; when all its containers are ready, the next group is activated, or the task succeeds
 * after the last group.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarbageTask : Task
{
    public List<Transform> garbageGroups;
	public List<string> garbageInfos;

	int garbageIndex;
	List<List<GarbageContainer>> garbageList = new List<List<GarbageContainer>> ();

    // Use this for initialization
    void Start()
    {
        Initilize();

        foreach (Transform group in garbageGroups)
        {
            List<GarbageContainer> cl = new List<GarbageContainer>();

            foreach (Transform g in group)
            {
                GarbageContainer c = g.GetComponent<GarbageContainer>();
				c.garbageTask = this;
                c.Store();

                cl.Add(c);
            }

            garbageList.Add(cl);
        }

		garbageIndex = 0;
    }

    void OnStartTask()
    {
    	GameManager.PickEnable(true);

		// The break after the first inner loop limits activation to group 0.
		foreach(List<GarbageContainer> cl in garbageList)
		{
			foreach(GarbageContainer g in cl)
			{
                g.SetCurrent();
            }

            break;
        }

        garbageIndex = 0;

        GameManager.ShowMapPoint1(garbageGroups[0].position);
    }

    void OnStopTask()
    {
    	GameManager.PickEnable(false);
    }

    void OnResetTask()
    {
		foreach(List<GarbageContainer> cl in garbageList)
		{
            foreach(GarbageContainer c in cl)
            {
                c.Reset();
            }
		}

    	GameManager.PickEnable(true);

		foreach(List<GarbageContainer> cl in garbageList)
		{
			foreach(GarbageContainer g in cl)
			{
                g.SetCurrent();
            }

            break;
        }

        garbageIndex = 0;

        GameManager.ShowMapPoint1(garbageGroups[0].position);
    }

    public void HandleGarbageContainerCollision()
    {
        if (!successed)
        {
            SetFailed();
        }
    }

    public void HandleReadyGarbageContainer(GarbageContainer container)
    {
        // Only the group at garbageIndex is checked, whatever group the reporting container
        // belongs to.
        List<GarbageContainer> cl = garbageList[garbageIndex];

        bool groupReady = true;
        foreach(GarbageContainer c in cl)
        {
            if (!c.readyFlag)
            {
                groupReady = false;
                break;
            }
        }

        if (groupReady)
        {
            if (garbageGroups.Count - 1 == garbageIndex)
            {
                SetSuccessed();
            }
            else
            {
			    cl = garbageList[++garbageIndex];
			    foreach(GarbageContainer c in cl)
			    {
			        c.SetCurrent();
			    }
			    
			    GameManager.ShowMapPoint1(garbageGroups[garbageIndex].position);
				// garbageInfos is indexed by the group just finished: with three groups, finishing
				// group 0 moves garbageIndex to 1 and shows garbageInfos[0], so the list needs one
				// entry for every group except the last.
				GameManager.ShowInfoMessage(StringTable.GetString(garbageInfos[garbageIndex-1]), 5.0f);
            }
        }
    }
}
