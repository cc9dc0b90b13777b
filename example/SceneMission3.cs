// The example's scene builder: Mission3.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission3()
    {
        Mission mission = NewMission("Mission3", VehicleType.Flusher);
        Transform m = mission.transform;

        PlatformTask lamps = NewTask<PlatformTask>(m, "Lamps", VehicleType.Platform);
        Vector3 start = new Vector3(10, 0, -150);
        lamps.platformTransform = Child(lamps.transform, "PlatformStart", start).transform;
        lamps.targetTriggers = new List<PlatformTaskTrigger>();
        for (int i = 1; i <= 2; i++)
        {
            // a lamp 4 m right of the road with its head 7 m up; the basket reaches it with the
            // boom turned right, raised and a little extended, the turret (2.5 m behind the
            // platform's centre) abeam of the lamp
            Vector3 lamp = start + new Vector3(4, 0, 15 + 30 * (i - 1));
            Transform lampObject = Child(lamps.transform, "Lamp-" + i, lamp).transform;
            PlatformTaskTrigger trigger = Trigger(lamps.transform, "Checkpoint-" + i, lamp + new Vector3(0, 7, 0), new Vector3(2, 2, 5)).AddComponent<PlatformTaskTrigger>();
            trigger.hideGameObject = Child(lampObject, "Dark", new Vector3(0, 7, 0));
            trigger.showGameObject = Child(lampObject, "Light", new Vector3(0, 7, 0));
            trigger.showGameObject.SetActive(false);
            trigger.infoMessage = "Mission3.Lamps.Checkpoint." + i;
            lamps.targetTriggers.Add(trigger);
        }
        lamps.mapPoint1 = lamps.targetTriggers[0].transform;
        mission.tasks.Add(lamps);
        return mission;
    }
}
