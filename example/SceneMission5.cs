// The example's scene builder: Mission5.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission5()
    {
        Mission mission = NewMission("Mission5", VehicleType.RoadCleaner);
        Transform m = mission.transform;

        // the garbage truck heads along +z; each group of bins stands beside the road where its
        // arms (0.7 m either side, 3.6 m behind its centre) are once it stops 15 m (then 45 m)
        // ahead of its start: the first group on the right, the second on the left
        GarbageTask bins = NewTask<GarbageTask>(m, "Bins", VehicleType.Garbage);
        Vector3 start = new Vector3(150, 0, 10);
        bins.garbageTransform = Child(bins.transform, "GarbageStart", start).transform;
        Transform group1 = Child(bins.transform, "Group-1", start + new Vector3(2.8f, 0, 12)).transform;
        NewBin(group1, "Bin-1", new Vector3(0, 0, -1));
        NewBin(group1, "Bin-2", new Vector3(0, 0, 1));
        Transform group2 = Child(bins.transform, "Group-2", start + new Vector3(-2.8f, 0, 42)).transform;
        NewBin(group2, "Bin-3", Vector3.zero);
        bins.garbageGroups = new List<Transform> { group1, group2 };
        bins.garbageInfos = new List<string> { "Mission5.Bins.Info.1" };
        mission.tasks.Add(bins);
        return mission;
    }

    /// <summary>A bin to pick by touch (layer 12, tag Pick): full and empty looks, a body of its own.</summary>
    static GarbageContainer NewBin(Transform group, string name, Vector3 localPosition)
    {
        GameObject bin = Child(group, name, localPosition);
        bin.layer = 12;
        bin.tag = "Pick";
        BoxCollider box = bin.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.6f, 0);
        box.size = new Vector3(0.8f, 1.2f, 0.8f);
        bin.AddComponent<Rigidbody>().mass = 60;
        Child(bin.transform, "Full", Vector3.zero);
        Child(bin.transform, "Empty", Vector3.zero).SetActive(false);
        return bin.AddComponent<GarbageContainer>();
    }
}
