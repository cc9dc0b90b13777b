// The example's scene builder: Mission2 (forklift and flatbed), at x = 70..100, ahead along +z.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission2()
    {
        Mission mission = NewMission("Mission2", VehicleType.Platform);
        Transform m = mission.transform;

        // a pallet 6 m ahead of the forklift, its target 10 m further on
        TransportTask pallet = NewTask<TransportTask>(m, "Pallet", VehicleType.Forklift);
        Vector3 start = new Vector3(70, 0, 0);
        pallet.forkliftTransform = Child(pallet.transform, "ForkliftStart", start).transform;
        pallet.cargoObjects = new List<Cargo> { NewPallet(pallet.transform, "Pallet", start + new Vector3(0, 0, 6)) };
        pallet.targetTrigger = Trigger(pallet.transform, "Target", start + new Vector3(0, 1, 16), new Vector3(4, 2, 4)).AddComponent<TransportTaskTrigger>();
        pallet.infoText = "Mission2.Pallet.Info";
        pallet.infoCount = 3;
        pallet.mapPoint1 = pallet.cargoObjects[0].transform;
        pallet.mapPoint2 = pallet.targetTrigger.transform;
        mission.tasks.Add(pallet);

        // a crate lying on the closed bed, its target 40 m ahead of the flatbed
        TransportTask delivery = NewTask<TransportTask>(m, "Delivery", VehicleType.Flatbed);
        start = new Vector3(85, 0, 0);
        delivery.flatbedTransform = Child(delivery.transform, "FlatbedStart", start).transform;
        delivery.cargoObjects = new List<Cargo> { NewCargo(delivery.transform, "Crate", start + new Vector3(0, 1.25f, -1)) };
        Box(delivery.cargoObjects[0].transform, "Box", new Vector3(0, 0, 0.5f), Vector3.one, false).tag = "Cargo";
        delivery.targetTrigger = Trigger(delivery.transform, "Target", start + new Vector3(0, 1.5f, 40), new Vector3(4, 3, 9)).AddComponent<TransportTaskTrigger>();
        delivery.infoText = "Mission2.Delivery.Info";
        delivery.infoCount = 3;
        delivery.mapPoint1 = delivery.targetTrigger.transform;
        mission.tasks.Add(delivery);

        // a bay 15 m ahead of the forklift; driving on past it enters the fail trigger
        ParkingTask parking = NewTask<ParkingTask>(m, "Parking", VehicleType.Forklift);
        start = new Vector3(100, 0, 0);
        parking.forkliftTransform = Child(parking.transform, "ForkliftStart", start).transform;
        parking.parkingTrigger = Trigger(parking.transform, "Bay", start + new Vector3(0, 1, 15), new Vector3(3, 2, 5)).AddComponent<ParkingTaskTrigger>();
        parking.failTrigger = Trigger(parking.transform, "FailTrigger", start + new Vector3(0, 1, 19.5f), new Vector3(3, 2, 2)).AddComponent<ParkingTaskTrigger>();
        parking.failTrigger.failTrigger = true;
        parking.parkingInfo = "Mission2.Parking.Info";
        parking.parkingTime = 3;
        parking.mapPoint1 = parking.parkingTrigger.transform;
        mission.tasks.Add(parking);
        return mission;
    }

    /// <summary>
    /// A cargo body standing on position; its forward axis points up (Cargo.straight). It lies on
    /// layer 2 like the vehicle bodies, so that no wheel rides up onto it.
    /// </summary>
    static Cargo NewCargo(Transform task, string name, Vector3 position)
    {
        GameObject cargo = Child(task, name, position);
        cargo.layer = 2;
        cargo.transform.localEulerAngles = new Vector3(-90, 0, 0);
        cargo.AddComponent<Rigidbody>().mass = 50;
        return cargo.AddComponent<Cargo>();
    }

    /// <summary>A deck 0.18 m up on two runners, with room for the forks between them.</summary>
    static Cargo NewPallet(Transform task, string name, Vector3 position)
    {
        Cargo pallet = NewCargo(task, name, position + new Vector3(0, 0.18f, 0));
        Transform t = pallet.transform;
        Box(t, "Deck", new Vector3(0, 0, 0.03f), new Vector3(1.6f, 1.0f, 0.06f), false).tag = "Cargo";
        Box(t, "Runner-L", new Vector3(-0.75f, 0, -0.09f), new Vector3(0.1f, 1.0f, 0.18f), false).tag = "Cargo";
        Box(t, "Runner-R", new Vector3(0.75f, 0, -0.09f), new Vector3(0.1f, 1.0f, 0.18f), false).tag = "Cargo";
        return pallet;
    }
}
