// The example's scene builder: the six vehicles in a parking row, with their items and work UIs.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    /// <summary>
    /// Lays out the six vehicles in a row along x at 0, 6, 12, 18, 24 and 30, so neighbours stand 6
    /// apart. All of them share the vehicle panel and the drive UI. The road cleaner gets no work
    /// UI, so its builder takes no ui parent.
    /// </summary>
    static void BuildVehicles(Transform ui, Transform vehiclePanel, GameObject driveUI)
    {
        BuildFlatbed(ui, vehiclePanel, driveUI);
        BuildForklift(ui, vehiclePanel, driveUI);
        BuildPlatform(ui, vehiclePanel, driveUI);
        BuildFlusher(ui, vehiclePanel, driveUI);
        BuildGarbage(ui, vehiclePanel, driveUI);
        BuildRoadCleaner(vehiclePanel, driveUI);
    }

    static void BuildFlatbed(Transform ui, Transform vehiclePanel, GameObject driveUI)
    {
        GameObject workUI = WorkUI(ui, "FlatbedUI");
        ActionButton<FlatbedAction>(workUI.transform, "FlatbedButton");

        // Arguments after the type are: x position 0, mass 3500, wheel radius 0.45, wheelbase 3.6
        // and track 1.9.
        Flatbed flatbed = NewVehicle<Flatbed>(VehicleType.Flatbed, 0, 3500, 0.45f, 3.6f, 1.9f, vehiclePanel, driveUI, workUI);
        Transform t = flatbed.transform;
        Box(t, "Body", new Vector3(0, 0.9f, 0), new Vector3(2.2f, 0.6f, 6.4f), false);
        Box(t, "Cab", new Vector3(0, 1.9f, 2.3f), new Vector3(2.2f, 1.4f, 1.8f), false);
        // the covers hinge on the bed's edges and fold outwards and down (Flatbed turns them half a turn)
        Box(t, "Left", new Vector3(-1.1f, 1.2f, -0.9f), new Vector3(0.05f, 1.0f, 4.6f), false).center = new Vector3(0, 0.5f, 0);
        Box(t, "Right", new Vector3(1.1f, 1.2f, -0.9f), new Vector3(0.05f, 1.0f, 4.6f), false).center = new Vector3(0, 0.5f, 0);
        Box(t, "Rear", new Vector3(0, 1.2f, -3.2f), new Vector3(2.2f, 1.0f, 0.05f), false).center = new Vector3(0, 0.5f, 0);
        // The trigger sits over the bed between the three covers. Its component gets a reference
        // back to the flatbed.
        Box(t, "CargoTrigger", new Vector3(0, 1.8f, -0.9f), new Vector3(2.1f, 1.2f, 4.5f), true).gameObject.AddComponent<FlatbedCargoTrigger>().flatbed = flatbed;
        // NewVehicle has already set cameras to an empty list, so both targets can be added here.
        flatbed.cameras.Add(CameraTarget(t, "Camera-Bed", new Vector3(0, 2.0f, -1.0f), 3.0f, 4.0f));
        flatbed.cameras.Add(CameraTarget(t, "Camera-Side", new Vector3(0, 1.0f, 2.0f), 8.0f, 1.5f));
    }

    static void BuildForklift(Transform ui, Transform vehiclePanel, GameObject driveUI)
    {
        GameObject workUI = WorkUI(ui, "ForkliftUI");
        Slider<UITouchSlider>(workUI.transform, "LiftSlider").AddComponent<ForkliftActionMove>();
        // The snap UI starts hidden, with only Snap1 visible. It is handed to the forklift as
        // uiSnap so the vehicle can switch it on.
        GameObject snapUI = Child(workUI.transform, "SnapUI", Vector3.zero);
        AddSprite(snapUI.transform, "Snap1", "Snap1");
        AddSprite(snapUI.transform, "Snap2", "Snap2").gameObject.SetActive(false);
        ActionButton<ForkliftActionSnap>(snapUI.transform, "SnapButton");
        snapUI.SetActive(false);

        // four times stiffer springs: on the short wheelbase the nose must not dip under braking,
        // or the forks, close to the ground ahead of the front wheels, touch it
        Forklift forklift = NewVehicle<Forklift>(VehicleType.Forklift, 6, 3000, 0.35f, 1.6f, 1.2f, vehiclePanel, driveUI, workUI, 4);
        forklift.uiSnap = snapUI;
        forklift.soundLiftClip = Clip("Forklift-Lift", 1);
        // This overrides the default top speed on the Vehicle that NewVehicle added to the same
        // root.
        forklift.GetComponent<Vehicle>().vehicleMaxSpeed = 20;
        Transform t = forklift.transform;
        Box(t, "BodyCollider-1", new Vector3(0, 0.75f, -0.3f), new Vector3(1.2f, 0.7f, 2.2f), false);
        Box(t, "BodyCollider-2", new Vector3(0, 1.7f, -0.2f), new Vector3(1.1f, 1.2f, 1.2f), false);

        // Tilt pivots at the front of the body, 0.95 ahead of the centre. The forks and the Lift
        // children hang under it.
        Transform tilt = Child(t, "Tilt", new Vector3(0, 0, 0.95f)).transform;
        BoxCollider forks = Box(tilt, "Lift-1", new Vector3(0, 0.1f, 0.1f), new Vector3(0.8f, 0.05f, 1.1f), false);
        // Shifting the collider centre 0.6 forward makes the forks stick out ahead of the pivot
        // rather than around it.
        forks.center = new Vector3(0, 0.025f, 0.6f);
        Child(tilt, "Lift-2", new Vector3(0, 0, 0.05f));
        Child(tilt, "Lift-3", Vector3.zero);
        Transform lift = forks.transform;
        // Both triggers are children of the forks, so they rise and tilt with them. ForkTrigger is
        // a thin slab just under the fork surface.
        Box(lift, "CargoTrigger", new Vector3(0, 0.3f, 0.6f), new Vector3(0.9f, 0.5f, 1.1f), true).gameObject.AddComponent<ForkliftCargoTrigger>().forklift = forklift;
        Box(lift, "ForkTrigger", new Vector3(0, -0.03f, 0.6f), new Vector3(0.8f, 0.04f, 1.1f), true).gameObject.AddComponent<ForkliftTrigger>().forklift = forklift;
        // the cargo snaps on with this pose: its forward axis points up (Cargo.straight)
        Child(lift, "SnapTarget", new Vector3(0, 0.05f, 0.6f)).transform.localEulerAngles = new Vector3(-90, 0, 0);
    }

    static void BuildPlatform(Transform ui, Transform vehiclePanel, GameObject driveUI)
    {
        GameObject workUI = WorkUI(ui, "PlatformUI");
        Slider<UITouchSlider>(workUI.transform, "OutRigSlider").AddComponent<OutRigAction>();

        Platform platform = NewVehicle<Platform>(VehicleType.Platform, 12, 5000, 0.45f, 3.8f, 1.9f, vehiclePanel, driveUI, workUI);
        Transform t = platform.transform;
        Box(t, "Body", new Vector3(0, 1.3f, 0), new Vector3(2.3f, 1.4f, 7.0f), false);
        // Platform.Start looks these transforms up by name and path: "OutRig", "Boom", "Boom/Arm",
        // "Boom/Arm/Piston" and "Boom/Arm/Piston/Basket". Renaming or re-nesting any of them
        // breaks that lookup.
        Child(t, "OutRig", new Vector3(0, 0.9f, 0));
        // turret at the rear, arm lying forward over the cab, basket at its end
        Transform arm = Child(Child(t, "Boom", new Vector3(0, 2.2f, -2.5f)).transform, "Arm", Vector3.zero).transform;
        Transform piston = Child(arm, "Piston", Vector3.zero).transform;
        // The basket starts 4.5 ahead of the piston. Platform moves the piston a further 4 along
        // the same local z when it extends.
        Box(piston, "Basket", new Vector3(0, 0.3f, 4.5f), new Vector3(1.0f, 1.0f, 1.0f), false);
    }

    static void BuildFlusher(Transform ui, Transform vehiclePanel, GameObject driveUI)
    {
        GameObject workUI = WorkUI(ui, "FlusherUI");
        // Both sliders carry a FlusherAction. The vehicle gets each one as its own field
        // (uiTurnAndMove, uiTube), so it can tell them apart.
        GameObject crossSlider = Slider<UITouchCrossSlider>(workUI.transform, "CrossSlider");
        crossSlider.AddComponent<FlusherAction>();
        GameObject tubeSlider = Slider<UITouchSlider>(workUI.transform, "TubeSlider");
        tubeSlider.AddComponent<FlusherAction>();

        Flusher flusher = NewVehicle<Flusher>(VehicleType.Flusher, 18, 6000, 0.45f, 4.0f, 2.0f, vehiclePanel, driveUI, workUI);
        flusher.uiTurnAndMove = crossSlider;
        flusher.uiTube = tubeSlider;
        flusher.soundTubeClip = Clip("Flusher-Tube", 1);
        flusher.soundFlusherClip = Clip("Flusher-Flusher", 1);
        flusher.soundCleanClip = Clip("Flusher-Clean", 1);
        Transform t = flusher.transform;
        Box(t, "Collision", new Vector3(0, 1.7f, 0), new Vector3(2.4f, 2.2f, 7.4f), false);

        // This camera target sits at ground level under the cap, 4.4 forward, and looks on from 6
        // back and 4 up.
        VehicleCamera tubeCamera = Child(t, "CameraTarget", new Vector3(0, 0, 4.4f)).AddComponent<VehicleCamera>();
        tubeCamera.distance = 6;
        tubeCamera.height = 4;
        tubeCamera.lookAtHeight = 0.5f;

        // tube at the front right: stowed 0.6 behind the cap, turned it swings out to the right,
        // moved 0.55 further out, then it extends down (the cap's local z is up)
        GameObject cap = Child(t, "Cap", new Vector3(0.5f, 1.6f, 4.4f));
        cap.transform.localEulerAngles = new Vector3(-90, -90, 0);
        // Each tube stage is nested in the one before it: attachment, then TubeStart, then Tube1,
        // then Tube2, then TubeEnd. A turn or shift of one stage carries every later stage and the
        // end collider with it.
        Transform attachment = Child(cap.transform, "Cap-Attachment", Vector3.zero).transform;
        Transform tubeStart = Child(attachment, "TubeStart", new Vector3(-0.6f, 0, 0)).transform;
        Transform tube1 = Child(tubeStart, "Tube1", Vector3.zero).transform;
        Transform tube2 = Child(tube1, "Tube2", Vector3.zero).transform;
        // The end box is the only collider on the tube, and its FlusherTube points back to the
        // flusher.
        Box(tube2, "TubeEnd", new Vector3(0, 0, -0.3f), new Vector3(0.2f, 0.2f, 0.3f), false).gameObject.AddComponent<FlusherTube>().flusher = flusher;
    }

    static void BuildGarbage(Transform ui, Transform vehiclePanel, GameObject driveUI)
    {
        GameObject workUI = WorkUI(ui, "GarbageUI");
        GameObject leftButton = ActionButton<GarbageLeftAction>(workUI.transform, "LeftButton");
        GameObject rightButton = ActionButton<GarbageRightAction>(workUI.transform, "RightButton");

        Garbage garbage = NewVehicle<Garbage>(VehicleType.Garbage, 24, 6500, 0.45f, 4.2f, 2.0f, vehiclePanel, driveUI, workUI);
        // The two buttons are handed to the vehicle so it can reach them directly.
        garbage.uiLeftButton = leftButton;
        garbage.uiRightButton = rightButton;
        garbage.soundGarbageClip = Clip("Garbage-Garbage", 1);
        garbage.soundTiltClip = Clip("Garbage-Tilt", 1);
        Transform t = garbage.transform;
        Box(t, "Body", new Vector3(0, 1.9f, 0.2f), new Vector3(2.5f, 2.6f, 7.2f), false);
        // The two arms mirror each other at x = -0.7 and x = +0.7.
        GarbageArm(t, "L", -0.7f);
        GarbageArm(t, "R", 0.7f);
    }

    static void GarbageArm(Transform t, string side, float x)
    {
        // The turn pivot is at the rear, 1.2 up. The mount hangs 0.8 below it and 0.6 further
        // back. Names take the side suffix, for example "Turn.L" and "Mount.L".
        GameObject turn = Child(t, "Turn." + side, new Vector3(x, 1.2f, -3.6f));
        GameObject mount = Child(turn.transform, "Mount." + side, new Vector3(0, -0.8f, -0.6f));
        Child(mount.transform, "Mount", Vector3.zero);
    }

    static void BuildRoadCleaner(Transform vehiclePanel, GameObject driveUI)
    {
        // Passing null leaves VehicleUI.workUI unset for the road cleaner.
        RoadCleaner cleaner = NewVehicle<RoadCleaner>(VehicleType.RoadCleaner, 30, 3500, 0.4f, 2.4f, 1.4f, vehiclePanel, driveUI, null);
        Transform t = cleaner.transform;
        Box(t, "Body", new Vector3(0, 1.4f, 0), new Vector3(1.7f, 1.8f, 4.6f), false);
        // The brushes sit at the front corners, 0.05 above the ground. Their world positions
        // become RoadCleaner's cleaning targets.
        cleaner.brushLeft = Child(t, "BrushLeft", new Vector3(-0.7f, 0.05f, 2.5f)).transform;
        cleaner.brushRight = Child(t, "BrushRight", new Vector3(0.7f, 0.05f, 2.5f)).transform;
    }

    static GameObject CameraTarget(Transform t, string name, Vector3 position, float distance, float height)
    {
        GameObject target = Child(t, name, position);
        VehicleCamera vehicleCamera = target.AddComponent<VehicleCamera>();
        vehicleCamera.distance = distance;
        vehicleCamera.height = height;
        vehicleCamera.lookAtHeight = 0.5f;
        return target;
    }

    /// <summary>
    /// Builds the shared physics and UI rig on a new root, then adds the vehicle's own GameVehicle
    /// component T on top.
    /// </summary>
    static T NewVehicle<T>(VehicleType type, float x, float mass, float radius, float wheelBase, float track,
        Transform vehiclePanel, GameObject driveUI, GameObject workUI, float stiffnessFactor = 1) where T : GameVehicle
    {
        string name = type.ToString();
        GameObject root = new GameObject(name);
        root.tag = "Vehicle";
        // Layer 2 is Unity's built-in Ignore Raycast layer. Wheel rays leave that layer out, so a
        // vehicle's wheels do not hit its own colliders.
        root.layer = 2;
        root.transform.position = new Vector3(x, 0, 0);
        root.AddComponent<Rigidbody>().mass = mass;

        Transform t = root.transform;
        // Spring rate per wheel is 20 per kg, but never below 80000. For example, 3500 kg gives
        // 70000, which is raised to 80000; 6500 kg gives 130000.
        float stiffness = Mathf.Max(80000, mass * 20) * stiffnessFactor;
        // The wheel object marks the suspension top, and its ray reaches travel + radius = 0.3 +
        // radius. Placing it lower by the static sag, mass * 9.81 / 4 / stiffness, starts the
        // wheels at that compression on flat ground at y = 0. For the flatbed: 0.75 - 3500 * 9.81
        // / 4 / 80000 ≈ 0.643.
        float wheelTop = radius + 0.3f - mass * 9.81f / 4 / stiffness;
        Child(t, "COM", new Vector3(0, radius + 0.45f, 0));
        // Front wheels sit at +wheelBase/2 and left wheels at -track/2.
        AddWheel(t, "Wheel-FL", new Vector3(-track / 2, wheelTop, wheelBase / 2), radius);
        AddWheel(t, "Wheel-FR", new Vector3(track / 2, wheelTop, wheelBase / 2), radius);
        AddWheel(t, "Wheel-RL", new Vector3(-track / 2, wheelTop, -wheelBase / 2), radius);
        AddWheel(t, "Wheel-RR", new Vector3(track / 2, wheelTop, -wheelBase / 2), radius);

        Vehicle vehicle = root.AddComponent<Vehicle>();
        // The ratios are a negative reverse ratio, then a zero, then four falling forward ratios.
        vehicle.gearRatios = new float[] { -4.0f, 0.0f, 4.0f, 2.5f, 1.6f, 1.1f };
        vehicle.finalDriveRatio = 4.0f;
        // The front axle steers up to 33 and is unpowered with no handbrake. The rear axle drives
        // and carries a handbrake of 3000.
        vehicle.frontAxle = NewAxle(stiffness, 33, false, 0);
        vehicle.rearAxle = NewAxle(stiffness, 0, true, 3000);
        // Clips are found by names built from the type, for example "Flatbed-Start". Each vehicle
        // type needs its own set.
        vehicle.soundStartClip = Clip(name + "-Start", 1.5f);
        vehicle.soundRpmClip = Clip(name + "-Rpm", 1);
        vehicle.soundTrottleClip = Clip(name + "-Throttle", 1);
        vehicle.soundReverseClip = Clip(name + "-Reverse", 1);

        VehicleUI vehicleUI = root.AddComponent<VehicleUI>();
        vehicleUI.driveUI = driveUI;
        vehicleUI.workUI = workUI;
        // The camera distance grows with length, for example 3.6 + 4 = 7.6 for the flatbed.
        root.AddComponent<VehicleCamera>().distance = wheelBase + 4;

        // T goes on after Vehicle and VehicleUI exist. Platform, for one, requires both and
        // fetches them with GetComponent.
        T gameVehicle = root.AddComponent<T>();
        gameVehicle.vehicleType = type;
        // The item name and icon follow the type name, for example "FlatbedItem" and
        // "Flatbed-Icon".
        gameVehicle.vehicleItem = AddVehicleItem(vehiclePanel, name + "Item", type, name + "-Icon");
        gameVehicle.cameras = new List<GameObject>();
        return gameVehicle;
    }

    static void AddWheel(Transform t, string name, Vector3 top, float radius)
    {
        Wheel wheel = Child(t, name, top).AddComponent<Wheel>();
        wheel.radius = radius;
        wheel.mass = 80;
    }

    static Axle NewAxle(float stiffness, float maxSteeringAngle, bool powered, float handbrake)
    {
        Axle axle = new Axle();
        // The 0.3 of travel matches the 0.3 that NewVehicle adds above the radius for the wheel
        // tops. Bump and rebound damping are each a tenth of the spring rate, for example 8000 for
        // 80000.
        axle.suspensionTravel = 0.3f;
        axle.suspensionStiffness = stiffness;
        axle.suspensionBumpRate = stiffness / 10;
        axle.suspensionReboundRate = stiffness / 10;
        axle.maxSteeringAngle = maxSteeringAngle;
        axle.powered = powered;
        axle.brakeFrictionTorque = 3000;
        axle.handbrakeFrictionTorque = handbrake;
        return axle;
    }

    static GameObject ActionButton<T>(Transform parent, string name) where T : MonoBehaviour
    {
        // The sprite and its object share one name. Component T goes on that same object, which is
        // returned so callers can hand it to the vehicle.
        GameObject button = AddSprite(parent, name, name).gameObject;
        button.AddComponent<T>();
        return button;
    }
}
