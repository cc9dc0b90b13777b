// The example's scene builder: Mission4.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission4()
    {
        Mission mission = NewMission("Mission4", VehicleType.Garbage);
        Transform m = mission.transform;

        // the flusher heads along -x, so its right is +z
        ManholeTask canals = NewTask<ManholeTask>(m, "Canals", VehicleType.Flusher);
        Vector3 start = new Vector3(-100, 0, 20);
        Quaternion heading = Quaternion.AngleAxis(-90, Vector3.up);
        canals.flusherTransform = Child(canals.transform, "FlusherStart", start).transform;
        canals.flusherTransform.rotation = heading;
        canals.targetCanals = new List<Canal>();
        for (int i = 1; i <= 2; i++)
        {
            // a canal where the turned and moved tube hangs (1.65 m right, 4.4 m ahead of the
            // truck's centre) once the truck stops 15 m (then 45 m) ahead of its start
            Vector3 stop = start + heading * new Vector3(0, 0, 15 + 30 * (i - 1));
            Canal canal = Child(canals.transform, "Canal-" + i, stop + heading * new Vector3(1.65f, 0, 4.4f)).AddComponent<Canal>();
            canal.transform.rotation = heading;
            GameObject lid = Box(canal.transform, "Manhole", new Vector3(0, 0.025f, 0), new Vector3(0.8f, 0.05f, 0.8f), false).gameObject;
            lid.layer = 12;
            lid.tag = "Pick";
            lid.AddComponent<Manhole>();
            GameObject trigger = Box(canal.transform, "Trigger", new Vector3(0, -0.5f, 0), new Vector3(0.8f, 2.0f, 4.0f), true).gameObject;
            trigger.layer = 2;
            trigger.tag = "Canal";
            trigger.SetActive(false);
            canals.targetCanals.Add(canal);
        }
        canals.mapPoint1 = canals.targetCanals[0].transform;
        mission.tasks.Add(canals);
        return mission;
    }
}
