// The example's scene builder: ground, paths, camera, game manager, then UI, vehicles and missions.
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// Ground, paths and camera come first. The UI is built before the vehicles because
    /// BuildVehicles needs the UI root, vehicle panel and DriveUI that BuildUI returns through its
    /// out parameters. Missions are assigned after that, and the street comes last.
    /// </summary>
    public static void Build()
    {
        BuildGround();
        BuildPaths();
        BuildMainCamera();

        GameObject managerObject = new GameObject("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.startVehicle = VehicleType.Flatbed;
        manager.showLogo = true;
        // Each Clip call gives a name and a length in seconds.
        manager.soundCollisionClips = new AudioClip[] { Clip("Collision-1", 0.5f), Clip("Collision-2", 0.5f) };
        manager.soundPickClip = Clip("Pick", 0.5f);
        manager.soundMissionClip = Clip("Mission", 0.5f);
        manager.soundWindowClip = Clip("Window", 0.5f);
        manager.soundSucessClips = new AudioClip[] { Clip("Success-1", 1.0f), Clip("Success-2", 1.0f) };
        manager.soundFailClip = Clip("Fail", 1.0f);
        manager.soundShowClip = Clip("Show", 0.5f);
        manager.soundUnlockClip = Clip("Unlock", 1.0f);
        manager.soundRepairClip = Clip("Repair", 1.0f);

        Transform vehiclePanel;
        GameObject driveUI;
        Transform ui = BuildUI(manager, out vehiclePanel, out driveUI);
        BuildVehicles(ui, vehiclePanel, driveUI);
        manager.missions = BuildMissions();
        BuildStreet();
    }

    static void BuildGround()
    {
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        BoxCollider box = ground.AddComponent<BoxCollider>();
        // The box is 2000 m by 2000 m and 1 m thick, centred at y = −0.5, so its top surface is at
        // y = 0, where the builders place everything.
        box.size = new Vector3(2000, 1, 2000);
    }

    static void BuildPaths()
    {
        GameObject paths = new GameObject("Path");
        paths.tag = "Path";
        paths.AddComponent<PathManager>();
        Child(paths.transform, "Path-A", Vector3.zero).AddComponent<Path>();
        // The names Path-A and Path-B are what BuildStreet's traffic light refers to.
        Child(paths.transform, "Path-B", Vector3.zero).AddComponent<Path>();
    }

    static void BuildMainCamera()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        // The camera starts 3 m up and 8 m behind the origin.
        cameraObject.transform.position = new Vector3(0, 3, -8);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<GameCamera>();
    }

    static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // The child takes its parent's layer. Callers such as Trigger and NewBin override it
        // afterwards.
        child.layer = parent.gameObject.layer;
        // The parent is set before the local pose, so position, rotation and scale are relative to
        // the parent.
        child.transform.parent = parent;
        child.transform.localPosition = localPosition;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        return child;
    }

    static BoxCollider Box(Transform parent, string name, Vector3 localPosition, Vector3 size, bool trigger)
    {
        BoxCollider box = Child(parent, name, localPosition).AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // The length in samples is seconds × 44100, mono at 44100 Hz. For example, 0.5 s gives
        // 22050 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
    }
}
