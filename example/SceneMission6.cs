// The example's scene builder: Mission6.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission6()
    {
        Mission mission = NewMission("Mission6", VehicleType.None);
        Transform m = mission.transform;

        // the road cleaner heads along +z with its brushes 0.7 m either side of its centre line:
        // patches lie under the left brush, the right brush and between them
        DirtTask street = NewTask<DirtTask>(m, "Street", VehicleType.RoadCleaner);
        Vector3 start = new Vector3(20, 0, 150);
        street.roadCleanerTransform = Child(street.transform, "RoadCleanerStart", start).transform;
        street.dirtGroup = Child(street.transform, "DirtGroup", start).transform;
        Material material = new Material();
        material.name = "Dirt";
        float[] offsets = { -0.7f, 0.7f, 0.0f };
        for (int i = 1; i <= 3; i++)
        {
            Dirt dirt = Child(street.dirtGroup, "Dirt-" + i, new Vector3(offsets[i - 1], 0.01f, 8 * i)).AddComponent<Dirt>();
            dirt.material = material;
            dirt.scale = 3.0f;
        }
        street.mapPoint1 = street.dirtGroup.GetChild(0);
        mission.tasks.Add(street);
        return mission;
    }
}
