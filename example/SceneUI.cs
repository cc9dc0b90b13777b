// The example's scene builder: the NGUI windows, buttons, labels and the shared drive sliders.
using UnityEngine;

public static partial class SceneBuilder
{
    static Transform BuildUI(GameManager manager, out Transform vehiclePanel, out GameObject driveUI)
    {
        // The root named "UI" holds the UICamera and InputManager. Host.Show lists its direct
        // children as windows.
        GameObject root = new GameObject("UI");
        root.AddComponent<UICamera>();
        root.AddComponent<InputManager>();
        Transform ui = root.transform;
        // Every button sends its message to the GameManager's object. Each functionName must match
        // a receiving method's name exactly, including spellings such as "ToogleMapWindow".
        GameObject target = manager.gameObject;
        Transform panel;

        // Window stores the window object straight into the manager's field through out and
        // returns its Panel. All content goes under window/Panel, the layout that Faded expects.
        panel = Window(ui, "LogoWindow", out manager.logoWindow);
        AddSprite(panel, "Logo", "Logo");

        panel = Window(ui, "BackgroundWindow", out manager.backgroundWindow);
        AddSprite(panel, "Background", "Background");

        panel = Window(ui, "StartWindow", out manager.startWindow);
        // The Free sprite is nested under the Title sprite rather than placed directly on the
        // panel.
        AddSprite(AddSprite(panel, "Title", "Title").transform, "Free", "Free");
        AddButton(panel, "StartButton", target, "StartGame");
        AddButton(panel, "ContinueButton", target, "ContinueGame");

        panel = Window(ui, "QuestionWindow", out manager.questionWindow);
        AddLabel(panel, "Title");
        AddLabel(panel, "Question");
        // Tween adds a scale animation from 0 to 1 over 0.3 s to the buttons and icons it wraps.
        Tween(AddButton(panel, "YesButton", target, "QuestionYes"));
        Tween(AddButton(panel, "NoButton", target, "QuestionNo"));

        panel = Window(ui, "MessageWindow", out manager.messageWindow);
        AddLabel(panel, "Title");
        AddLabel(panel, "Message");
        Tween(AddButton(panel, "OkButton", target, "CloseMessageWindow"));

        panel = Window(ui, "MissionWindow", out manager.missionWindow);
        AddLabel(panel, "Title");
        AddLabel(panel, "Desc");
        AddLabel(panel, "Tasks");
        AddLabel(panel, "Task-1");
        AddLabel(panel, "Task-2");
        AddLabel(panel, "Task-3");
        GameObject unlock = Tween(AddSprite(panel, "Unlock", "Unlock").gameObject);
        // This Icon, like UnlockIcon below, is given an empty sprite name.
        AddSprite(unlock.transform, "Icon", "");
        Tween(AddButton(panel, "AcceptButton", target, "StartMission"));
        Tween(AddButton(panel, "CloseButton", target, "CloseMissionWindow"));

        panel = Window(ui, "TaskWindow", out manager.taskWindow);
        AddLabel(panel, "Task");
        AddLabel(panel, "Title");
        AddLabel(panel, "Desc");
        Tween(AddButton(panel, "OkButton", target, "CloseTaskWindow"));
        Tween(AddButton(panel, "ResetButton", target, "ResetTask"));

        panel = Window(ui, "SuccessedWindow", out manager.successedWindow);
        AddLabel(panel, "Title");
        AddLabel(panel, "Desc");
        Tween(AddSprite(panel, "Icon", "Success-Icon").gameObject);
        Tween(AddSprite(panel, "UnlockIcon", "").gameObject);
        Tween(AddButton(panel, "OkButton", target, "CloseSuccessedWindow"));

        panel = Window(ui, "FailedWindow", out manager.failedWindow);
        AddLabel(panel, "Title");
        AddLabel(panel, "Desc");
        Tween(AddSprite(panel, "Icon", "Fail-Icon").gameObject);
        Tween(AddButton(panel, "ResetButton", target, "ResetTask"));

        panel = Window(ui, "MapWindow", out manager.mapWindow);
        AddSprite(panel, "Map", "Map");
        // The map markers are added under the window itself, beside its Panel rather than inside
        // it. Both points start inactive.
        AddSprite(manager.mapWindow.transform, "Player", "Map-Player");
        AddSprite(manager.mapWindow.transform, "Point-1", "Map-Point").gameObject.SetActive(false);
        AddSprite(manager.mapWindow.transform, "Point-2", "Map-Point").gameObject.SetActive(false);

        // The vehicle window's panel is left empty here and handed back to the caller.
        vehiclePanel = Window(ui, "VehicleWindow", out manager.vehicleWindow);

        // HUD buttons sit directly under the UI root, start inactive, and are kept in manager
        // fields.
        manager.missionButton = HudButton(ui, "MissionButton", target, "ShowMissionWindow");
        manager.cameraButton = HudButton(ui, "CameraButton", target, "ChangeCamera");
        manager.mapButton = HudButton(ui, "MapButton", target, "ToogleMapWindow");
        manager.vehicleButton = HudButton(ui, "VehicleButton", target, "ToogleVehicleWindow");

        manager.infoLabel = AddLabel(ui, "InfoLabel");
        // The info label exists from the start but begins hidden.
        manager.infoLabel.gameObject.SetActive(false);
        UILabel fpsLabel = AddLabel(ui, "FPSLabel");
        // The FPS counter is handed the same label it sits on.
        fpsLabel.gameObject.AddComponent<FPSCounter>().labelObject = fpsLabel;

        // DriveUI repeats the window layout (object, Panel child, UIPanel) and holds the drive and
        // steer sliders. It starts inactive and is returned to the caller.
        driveUI = Child(ui, "DriveUI", Vector3.zero);
        driveUI.AddComponent<UIAnimation>();
        GameObject drivePanel = Child(driveUI.transform, "Panel", Vector3.zero);
        drivePanel.AddComponent<UIPanel>();
        Slider<UITouchSlider>(drivePanel.transform, "DriveSlider").AddComponent<DriveAction>();
        Slider<UITouchSlider>(drivePanel.transform, "SteerSlider").AddComponent<SteerAction>();
        driveUI.SetActive(false);
        return ui;
    }

    static Transform Window(Transform ui, string name, out GameObject window)
    {
        // Every window starts inactive.
        window = Child(ui, name, Vector3.zero);
        GameObject panel = Child(window.transform, "Panel", Vector3.zero);
        panel.AddComponent<UIPanel>();
        window.SetActive(false);
        return panel.transform;
    }

    static UILabel AddLabel(Transform parent, string name)
    {
        return Child(parent, name, Vector3.zero).AddComponent<UILabel>();
    }

    static UISprite AddSprite(Transform parent, string name, string spriteName)
    {
        UISprite sprite = Child(parent, name, Vector3.zero).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    static GameObject AddButton(Transform parent, string name, GameObject target, string functionName)
    {
        // A button's sprite name is the button's own name.
        GameObject button = AddSprite(parent, name, name).gameObject;
        UIButtonMessage message = button.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
        return button;
    }

    static GameObject HudButton(Transform ui, string name, GameObject target, string functionName)
    {
        GameObject button = AddButton(ui, name, target, functionName);
        button.SetActive(false);
        return button;
    }

    static GameObject Tween(GameObject go)
    {
        TweenScale tween = go.AddComponent<TweenScale>();
        tween.from = Vector3.zero;
        tween.to = Vector3.one;
        tween.duration = 0.3f;
        return go;
    }

    /// <summary>A touch slider (UITouchSlider or UITouchCrossSlider), running from -1 to 1.</summary>
    static GameObject Slider<T>(Transform parent, string name) where T : MonoBehaviour
    {
        // Only the slider component T is added. The caller attaches the action script to the
        // returned object.
        GameObject slider = Child(parent, name, Vector3.zero);
        slider.AddComponent<T>();
        return slider;
    }

    /// <summary>
    /// Creates an empty child of the UI root that starts inactive.
    /// </summary>
    static GameObject WorkUI(Transform ui, string name)
    {
        GameObject workUI = Child(ui, name, Vector3.zero);
        workUI.SetActive(false);
        return workUI;
    }

    static GameObject AddVehicleItem(Transform vehiclePanel, string name, VehicleType type, string icon)
    {
        GameObject item = AddSprite(vehiclePanel, name, icon).gameObject;
        // The item is a sprite named by icon, tagged with its vehicle type, and carries Lock and
        // Frame sprites as children.
        item.AddComponent<VehicleItem>().vehicleType = type;
        AddSprite(item.transform, "Lock", "Lock");
        AddSprite(item.transform, "Frame", "Frame");
        return item;
    }
}
