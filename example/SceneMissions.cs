// The example's scene builder: the missions with their tasks, triggers and start poses.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission[] BuildMissions()
    {
        // Each mission after the first starts its tasks with the vehicle unlocked by the one
        // before: Mission1 unlocks the forklift used in Mission2, which unlocks the platform used
        // in Mission3, and so on. Mission6 unlocks nothing.
        return new Mission[] { BuildMission1(), BuildMission2(), BuildMission3(), BuildMission4(), BuildMission5(), BuildMission6() };
    }

    static Mission BuildMission1()
    {
        Mission mission = NewMission("Mission1", VehicleType.Forklift);
        Transform m = mission.transform;

        DriveTask drive = NewTask<DriveTask>(m, "Drive", VehicleType.Flatbed);
        Vector3 start = new Vector3(-30, 0, 0);
        drive.flatbedTransform = Child(drive.transform, "FlatbedStart", start).transform;
        // The checkpoints lie 30 m and 60 m ahead along +z. They are lifted 1.5 m so each 3 m tall
        // box stands on the ground.
        DriveTaskTrigger checkpoint1 = Checkpoint(drive.transform, "Checkpoint-1", start + new Vector3(0, 1.5f, 30), new Vector3(6, 3, 4), false, "Mission1.Drive.Checkpoint.1");
        // The second checkpoint is deeper (14 m) and is flagged for parking.
        DriveTaskTrigger checkpoint2 = Checkpoint(drive.transform, "Checkpoint-2", start + new Vector3(0, 1.5f, 60), new Vector3(6, 3, 14), true, "Mission1.Drive.Checkpoint.2");
        drive.driveTriggers = new List<DriveTaskTrigger> { checkpoint1, checkpoint2 };
        drive.mapPoint1 = checkpoint1.transform;
        mission.tasks.Add(drive);

        ConeTask cones = NewTask<ConeTask>(m, "Cones", VehicleType.Flatbed);
        start = new Vector3(-45, 0, 0);
        cones.flatbedTransform = Child(cones.transform, "FlatbedStart", start).transform;
        cones.coneTriggers = new List<ConeTaskTrigger>();
        cones.coneObjects = new List<Cone>();
        for (int i = 1; i <= 2; i++)
        {
            // The gates lie 30 m and 60 m ahead of the start at x = −45.
            Vector3 gate = start + new Vector3(0, 0, 30 * i);
            // The 4.4 m wide gate trigger fits between cones 5 m apart: with 0.4 m colliders the
            // gap is 4.6 m, leaving 0.1 m on each side.
            cones.coneTriggers.Add(Trigger(cones.transform, "Gate-" + i, gate + new Vector3(0, 1.5f, 0), new Vector3(4.4f, 3, 1)).AddComponent<ConeTaskTrigger>());
            // Cones are numbered per gate: i = 1 gives Cone-1 and Cone-2, and i = 2 gives Cone-3
            // and Cone-4.
            cones.coneObjects.Add(NewCone(cones.transform, "Cone-" + (2 * i - 1), gate + new Vector3(-2.5f, 0, 0)));
            cones.coneObjects.Add(NewCone(cones.transform, "Cone-" + (2 * i), gate + new Vector3(2.5f, 0, 0)));
        }
        cones.mapPoint1 = cones.coneTriggers[0].transform;
        cones.mapPoint2 = cones.coneTriggers[1].transform;
        mission.tasks.Add(cones);
        return mission;
    }

    static Mission NewMission(string name, VehicleType unlockVehicle)
    {
        Mission mission = new GameObject(name).AddComponent<Mission>();
        mission.unlockVehicle = unlockVehicle;
        return mission;
    }

    static T NewTask<T>(Transform mission, string name, VehicleType startVehicle) where T : Task
    {
        // The task sits at local zero under a mission at the default origin, so the positions
        // later given to its children act as world positions.
        T task = Child(mission, name, Vector3.zero).AddComponent<T>();
        task.startVehicle = startVehicle;
        return task;
    }

    static GameObject Trigger(Transform task, string name, Vector3 position, Vector3 size)
    {
        GameObject trigger = Box(task, name, position, size, true).gameObject;
        // Triggers go on layer 2, Unity's Ignore Raycast layer.
        trigger.layer = 2;
        return trigger;
    }

    static DriveTaskTrigger Checkpoint(Transform task, string name, Vector3 position, Vector3 size, bool parking, string infoMessage)
    {
        DriveTaskTrigger trigger = Trigger(task, name, position, size).AddComponent<DriveTaskTrigger>();
        trigger.parking = parking;
        trigger.infoMessage = infoMessage;
        return trigger;
    }

    static Cone NewCone(Transform task, string name, Vector3 position)
    {
        GameObject cone = Child(task, name, position);
        BoxCollider box = cone.AddComponent<BoxCollider>();
        // The collider is 0.7 m tall with its centre raised 0.35 m, so the cone's base rests on
        // the ground.
        box.center = new Vector3(0, 0.35f, 0);
        box.size = new Vector3(0.4f, 0.7f, 0.4f);
        return cone.AddComponent<Cone>();
    }
}
