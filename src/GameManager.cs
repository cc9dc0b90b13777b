/*
 * Runs the game as a scene-wide singleton that ties together the vehicles, the missions, the UI
 * windows, the sounds and the minimap. Awake registers the instance and finds the path manager.
 * Start gathers the tagged vehicles, may trim or fast-forward the missions, shows the logo or
 * start window and schedules Initialize. Button handlers then move the player between the start,
 * question, message, mission, task, success and failure windows. An active backgroundWindow marks
 * that a modal window is open, savedActiveWindow holds a window hidden by a question, and
 * messageList queues message pages. Static helpers reach through `current` to send actions to the
 * selected vehicle and to act on vehicles by VehicleType, so they need Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake assigns the static reference on every instance, so with more than one GameManager in a
/// scene the last one awakened is the one the static helpers use.
/// </summary>
public class GameManager : MonoBehaviour {

    // シングルトンAPI
    private static GameManager instance = null;
    /// <summary>
    /// Returns null until Awake has run; every static helper below dereferences it.
    /// </summary>
    public static GameManager current
    {
        get    { return instance; }
    }

    /// <summary>
    /// VehicleType.None turns off every automatic unlock and selection of a starting vehicle.
    /// </summary>
    public VehicleType startVehicle;
    public bool useKeyboard = false;

    public AudioClip[] soundCollisionClips;
    public AudioClip soundPickClip;
    public AudioClip soundMissionClip;
    public AudioClip soundWindowClip;
    /// <summary>
    /// One clip is chosen at random per success; an empty array plays nothing.
    /// </summary>
    public AudioClip[] soundSucessClips;
    public AudioClip soundFailClip;
    public AudioClip soundShowClip;
    public AudioClip soundUnlockClip;
    public AudioClip soundRepairClip;

    /// <summary>
    /// Missions are taken in array order: the first one whose Successed() is false is always the
    /// next to show or start.
    /// </summary>
    public Mission[] missions;
    /// <summary>
    /// One-based; 0, or a number past the end of the array, means start from the beginning.
    /// </summary>
    public int startMissionNumber = 0;

    /// <summary>
    /// Cuts the mission list to its first two entries, shows the "Free" title child and swaps the
    /// final message for the demo one.
    /// </summary>
    public bool demo = false;
    public bool unlockAllVehicles = false;
    public bool showLogo = true;

    public GameObject questionWindow;
    public GameObject missionWindow;
    public GameObject missionButton;
    public GameObject cameraButton;
    public GameObject taskWindow;
    public GameObject successedWindow;
    public GameObject failedWindow;
    public GameObject logoWindow;
    public GameObject backgroundWindow;
    public GameObject startWindow;
    public GameObject messageWindow;
    public GameObject mapWindow;
    public GameObject mapButton;
    public GameObject vehicleWindow;
    public GameObject vehicleButton;
    public UILabel infoLabel;

    private PathManager pathManager;
    private GameCamera gameCamera;
    /// <summary>
    /// Together with pickTime this throttles world picking in OnCameraClick; PickEnable switches it
    /// from outside.
    /// </summary>
    private bool enablePick = true;
    private float pickTime;
    GameObject[] vehicleObjects;
    /// <summary>
    /// The three current-vehicle fields are assigned together in SetVehicle and stay null until a
    /// vehicle is first chosen. Several close handlers treat a null currentVehicle as "pick the
    /// start vehicle now".
    /// </summary>
    GameObject currentVehicleObject;
    Transform currentVehicleTransform;
    Vehicle currentVehicle;
    GameObject currentVehicleDriveUI;
    GameObject currentVehicleWorkUI;
    Mission currentMission;

    /// <summary>
    /// Holds the modal window that ShowQuestionWindow hid, so QuestionNo can bring it back.
    /// </summary>
    GameObject savedActiveWindow;
    /// <summary>
    /// Pages still waiting to be shown, one per OK press in CloseMessageWindow.
    /// </summary>
    List<string> messageList = new List<string>();
    /// <summary>
    /// True while the message window shows mission info, so closing it opens the task window
    /// instead of the next page.
    /// </summary>
    bool missionInfoFlag = false;

    Transform mapItemPlayer;
    Transform mapItemPoint1;
    Transform mapItemPoint2;
    /// <summary>
    /// The player's map choice; windows that hide the map bring it back only while this is true.
    /// </summary>
    bool mapActiveFlag = true;

    enum QuestionType
    {
        NewGame,
        ExitGame,
    };
    QuestionType questionType;

    /// <summary>
    /// Kept so Quit can restore the device setting that Awake overrides.
    /// </summary>
    int screenSavedSleepTimeout;

    /// <summary>
    /// Unity calls every Awake before any Start, so other objects can use the static helpers from
    /// their own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
        screenSavedSleepTimeout = Screen.sleepTimeout;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Compiles every loaded shader up front, so the first use of a shader during play does not
        // stall a frame.
        Shader.WarmupAllShaders();
        GameObject pathObject = GameObject.FindWithTag(Tags.Path);
        pathManager = pathObject.GetComponent<PathManager>();
    }

    void Start()
    {
        // カメラを取得
        GameObject cameraObject = GameObject.FindWithTag(Tags.Camera);
        gameCamera = cameraObject.GetComponent<GameCamera>();

        // マップ関連
        mapItemPlayer = mapWindow.transform.FindChild("Player");
        mapItemPoint1 = mapWindow.transform.FindChild("Point-1");
        mapItemPoint2 = mapWindow.transform.FindChild("Point-2");

        // 車両を初期化
        vehicleObjects = GameObject.FindGameObjectsWithTag(Tags.Vehicle);
        StoreVehicles();

        // デモのミッションを絞る
        if (demo)
        {
            Mission[] newMissions = new Mission[2];
            int count = 0;
            foreach (Mission mission in missions)
            {
                newMissions[count++] = mission;
                if (count == 2) break;
            }
            missions = newMissions;
        }

        // 途中からスタートの場合
        if ((startMissionNumber > 0) && (startMissionNumber - 1 < missions.Length))
        {
            Mission mission = missions[startMissionNumber - 1];
            if (mission != null)
            {
                // 起動ミッション番号をゼロクリア
                startMissionNumber = 0;

                foreach (Mission m in missions)
                {
                    if (mission == m) break;
                    m.ExecuteSuccess(true);
                }
            }
        }

        // スタートウィンドウを表示
        if (showLogo)
        {
            ShowLogoWindow();
        }
        else
        {
            ShowStartGameWindow();
        }
        // Runs one second later, after other objects have finished Start. It sends
        // OnVehicleDisable to every vehicle and sets up the start buttons.
        Invoke("Initialize", 1.0f);
    }

    /// <summary>
    /// Subscribing and unsubscribing in this pair keeps the input event from calling a disabled
    /// manager.
    /// </summary>
    void OnEnable()
    {
        InputManager.onCameraClick += OnCameraClick;
    }

    void OnDisable()
    {
        InputManager.onCameraClick -= OnCameraClick;
    }

    /// <summary>
    /// At most one pick per second. The ray stops at 15 units and hits only the Pick layer, and the
    /// collider must also carry the Pick tag. pickTime is updated before the raycast, so a click
    /// that hits nothing also starts the wait. Example: clicks at 2.0 s and 2.6 s, and the second
    /// is ignored; a click at 3.1 s is accepted.
    /// </summary>
    void OnCameraClick(Vector2 position)
    {
        if (enablePick)
        {
            if ((Time.time - pickTime) > 1.0f)
            {
                pickTime = Time.time;
                Ray ray = gameCamera.camera.ScreenPointToRay(position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 15.0f, 1 << Layers.Pick))
                {
                    if (hit.collider.CompareTag(Tags.Pick))
                    {
                        GameObject targetObject = hit.collider.gameObject;
                        targetObject.SendMessage("OnPick", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    public static void PickEnable(bool enable)
    {
        current.enablePick = enable;
    }

    /// <summary>
    /// The continue button is active only when CanGameContinue finds saved progress.
    /// </summary>
    void Initialize()
    {
        foreach (GameObject targetObject in vehicleObjects)
        {
            targetObject.SendMessage("OnVehicleDisable", SendMessageOptions.DontRequireReceiver);
        }

        // スタートウィンドウ
        Transform startWindowTransform = startWindow.transform;

        // コンテニュボタン
        GameObject continueButton = startWindowTransform.FindChild("Panel/ContinueButton").gameObject;
        continueButton.SetActive(CanGameContinue());

        // スタートボタン
        GameObject startButton = startWindowTransform.FindChild("Panel/StartButton").gameObject;
        startButton.SetActive(true);
    }

    /// <summary>
    /// GetKey is true on every frame the key is held. The questionWindow checks keep the question
    /// from being rebuilt each frame. On the start or logo screen Escape quits at once; anywhere
    /// else it asks first.
    /// </summary>
    void Update()
    {
        // EscキーでQuit
        if (Input.GetKey(KeyCode.Escape))
        {
            if ((startWindow.activeSelf) || (logoWindow.activeSelf))
            {
                if (!questionWindow.activeSelf)
                {
                    Quit();
                }
            }
            else
            {
                if (!questionWindow.activeSelf)
                {
                    ShowQuestion(QuestionType.ExitGame);
                }
            }
        }

        // World x and z are halved to give map x and y, and the marker keeps its own z. Example: a
        // vehicle at (40, 0, -20) lands at map (20, -10). A heading of 90 degrees becomes a z
        // rotation of 360 - 90 = 270.
        if (currentVehicleTransform != null)
        {
            Vector3 playerPos = mapItemPlayer.localPosition;
            Vector3 targetPos = currentVehicleTransform.position;
            Vector3 targetAngle = currentVehicleTransform.eulerAngles;

            playerPos.x = targetPos.x * 0.5f;
            playerPos.y = targetPos.z * 0.5f;

            Vector3 euler;
            euler.x = 0;
            euler.y = 0;
            euler.z = 360 - targetAngle.y;

            mapItemPlayer.localPosition = playerPos;
            mapItemPlayer.localEulerAngles = euler;
        }
    }

    /// <summary>
    /// Does nothing when no vehicle has been selected yet.
    /// </summary>
    public void ChangeCamera()
    {
        GameObject targetObject = current.currentVehicleObject;
        if (targetObject)
        {
            targetObject.SendMessage("OnChangeCamera", SendMessageOptions.DontRequireReceiver);
        }
    }

    public static GameCamera GetGameCamera()
    {
        return current.gameCamera;
    }

    public static GameObject GetCameraTarget()
    {
        return current.gameCamera.GetTargetObject();
    }

    public static void ChangeCameraTarget(GameObject obj)
    {
        current.gameCamera.SetTargetObject(obj);
    }

    /// <summary>
    /// The message name is looked up by the enum's integer value, so the order of
    /// ActionName.NameArray must match the ActionType order. This overload and the two below differ
    /// only in the payload. Input sent before a vehicle is selected is dropped.
    /// </summary>
    public static void SetAction(ActionType type, float value)
    {
        GameObject targetObject = current.currentVehicleObject;
        if (targetObject)
        {
            targetObject.SendMessage(ActionName.NameArray[(int)type], value, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static void SetAction(ActionType type, Vector2 value)
    {
        GameObject targetObject = current.currentVehicleObject;
        if (targetObject)
        {
            targetObject.SendMessage(ActionName.NameArray[(int)type], value, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static void SetAction(ActionType type)
    {
        GameObject targetObject = current.currentVehicleObject;
        if (targetObject)
        {
            targetObject.SendMessage(ActionName.NameArray[(int)type], SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns the first vehicle of that type, or null if none of the captured vehicles has it.
    /// </summary>
    public static GameVehicle FindVehicle(VehicleType vehicleType)
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == vehicleType)
                {
                    return gameVehicle;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Applies to every captured vehicle that has a GameVehicle; objects without one are skipped.
    /// </summary>
    public static void StoreVehicles()
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                gameVehicle.Store();
            }
        }
    }

    /// <summary>
    /// Like the other per-type helpers, this stops at the first match.
    /// </summary>
    public static void StoreVehicle(VehicleType type)
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == type)
                {
                    gameVehicle.Store();
                    break;
                }
            }
        }
    }

    public static void RestoreVehicle(VehicleType type)
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == type)
                {
                    gameVehicle.Restore();
                    break;
                }
            }
        }
    }

    public static void ResetVehicles()
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                gameVehicle.Reset();
            }
        }
    }

    public static void ResetVehicle(VehicleType type)
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == type)
                {
                    gameVehicle.Reset();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Squared distances are compared to avoid a square root. Every tagged vehicle counts,
    /// including the one being driven and any without a GameVehicle. Example: secureDistance 5
    /// gives 25; a vehicle 4 units away gives 16 &lt; 25, so the result is false. A vehicle exactly
    /// 5 units away still counts as secured.
    /// </summary>
    public static bool SecureVehicleDistance(Vector3 position, float secureDistance)
    {
        bool secured = true;
        float sqrDistance = secureDistance * secureDistance;

        foreach (GameObject targetObject in current.vehicleObjects)
        {
            float targetSqrDistance = Vector3.SqrMagnitude(targetObject.transform.position - position);
            if (targetSqrDistance < sqrDistance)
            {
                secured = false;
                break;
            }
        }
        return secured;
    }

    /// <summary>
    /// This loop has no break, so every vehicle of the type is moved. The body is made kinematic
    /// during the move so physics does not act on the jump. Rigidbody and Transform are both set. A
    /// body that was dynamic has its velocities zeroed so it does not keep its old motion.
    /// </summary>
    public static void SetVehicleTransform(VehicleType type, Vector3 position, Quaternion rotation)
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == type)
                {
                    Rigidbody targetRigidbody = gameVehicle.rigidbody;
                    bool saveIsKinematic = targetRigidbody.isKinematic;

                    targetRigidbody.isKinematic = true;
                    targetRigidbody.position = position;
                    targetRigidbody.rotation = rotation;
                    gameVehicle.transform.position = position;
                    gameVehicle.transform.rotation = rotation;
                    targetRigidbody.isKinematic = saveIsKinematic;
                    if (!saveIsKinematic)
                    {
                        targetRigidbody.velocity = Vector3.zero;
                        targetRigidbody.angularVelocity = Vector3.zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// obj must be non-null and carry GameVehicle and VehicleUI. The old vehicle is told it is
    /// disabled before the fields change. OnVehicleEnable goes last, so IsCurrentVehicle is already
    /// true for the new vehicle when it runs.
    /// </summary>
    void SetVehicle(GameObject obj)
    {
        if (currentVehicleObject != null)
        {
            currentVehicleObject.SendMessage("OnVehicleDisable", SendMessageOptions.DontRequireReceiver);
        }

        currentVehicleObject = obj;
        currentVehicleTransform = obj.transform;
        currentVehicle = obj.GetComponent<Vehicle>();
        obj.GetComponent<GameVehicle>().SetDefaultCameraTarget();

        VehicleUI vehicleUI = obj.GetComponent<VehicleUI>();
        // The previous vehicle's drive and work panels are hidden before the new ones are shown,
        // so only one set is visible at a time.
        if (currentVehicleDriveUI)
        {
            currentVehicleDriveUI.SetActive(false);
            currentVehicleDriveUI = null;
        }
        if (vehicleUI.driveUI)
        {
            vehicleUI.driveUI.SetActive(true);
            currentVehicleDriveUI = vehicleUI.driveUI;
        }
        if (currentVehicleWorkUI)
        {
            currentVehicleWorkUI.SetActive(false);
            currentVehicleWorkUI = null;
        }
        if (vehicleUI.workUI)
        {
            vehicleUI.workUI.SetActive(true);
            currentVehicleWorkUI = vehicleUI.workUI;
        }
        obj.SendMessage("OnVehicleEnable", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// A type with no captured vehicle reads as locked.
    /// </summary>
    public static bool VehicleUnlocked(VehicleType type)
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == type)
                {
                    return gameVehicle.unlocked;
                }
            }
        }
        return false;
    }

    public static void UnlockVehicle(VehicleType type)
    {
        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == type)
                {
                    gameVehicle.Unlock();
                    break;
                }
            }
        }
    }

    public static bool IsCurrentVehicle(Vehicle vehicle)
    {
        return (current.currentVehicle == vehicle);
    }

    /// <summary>
    /// The vehicle window is always closed first. SetVehicle runs only when the chosen object
    /// differs, so picking the current vehicle again sends no disable or enable messages. The map
    /// returns only if the player left it on.
    /// </summary>
    public static void ChangeVehicle(VehicleType vehicleType)
    {
        NGUITools.SetActive(current.vehicleWindow, false);
        GameObject vehicleObject = null;

        foreach (GameObject targetObject in current.vehicleObjects)
        {
            GameVehicle gameVehicle = targetObject.GetComponent<GameVehicle>();
            if (gameVehicle != null)
            {
                if (gameVehicle.vehicleType == vehicleType)
                {
                    vehicleObject = gameVehicle.gameObject;
                    break;
                }
            }
        }

        GameObject currentObject = current.currentVehicleObject;
        if (currentObject != vehicleObject)
        {
            current.SetVehicle(vehicleObject);
        }
        if (current.mapActiveFlag)
        {
            NGUITools.SetActive(current.mapWindow, true);
        }
    }

    /// <summary>
    /// False both when no vehicle is selected and when its engine has not started.
    /// </summary>
    public static bool VehicleReady()
    {
        Vehicle vehicle = current.currentVehicle;
        if (vehicle != null)
        {
            return vehicle.engineStarted;
        }
        return false;
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so count 3 gives index 0, 1 or 2. Clips
    /// are played at the camera position so the listener hears them at full volume.
    /// </summary>
    public static void PlaySuccessSound()
    {
        int count = current.soundSucessClips.Length;
        if (count > 0)
        {
            AudioSource.PlayClipAtPoint(current.soundSucessClips[UnityEngine.Random.Range(0, count)], current.gameCamera.transform.position, 1.0f);
        }
    }

    public static void PlayRepairSound()
    {
        AudioSource.PlayClipAtPoint(current.soundRepairClip, current.gameCamera.transform.position, 1.0f);
    }

    public static void PlayFailSound()
    {
        AudioSource.PlayClipAtPoint(current.soundFailClip, current.gameCamera.transform.position, 1.0f);
    }

    public static void PlayUnlockSound()
    {
        AudioSource.PlayClipAtPoint(current.soundUnlockClip, current.gameCamera.transform.position, 1.0f);
    }

    public static void PlayShowSound()
    {
        AudioSource.PlayClipAtPoint(current.soundShowClip, current.gameCamera.transform.position, 1.0f);
    }

    public static void PlayPickSound()
    {
        AudioSource.PlayClipAtPoint(current.soundPickClip, current.gameCamera.transform.position, 1.0f);
    }

    public static void PlayMissionSound()
    {
        AudioSource.PlayClipAtPoint(current.soundMissionClip, current.gameCamera.transform.position, 1.0f);
    }

    public static void PlayWindowSound()
    {
        AudioSource.PlayClipAtPoint(current.soundWindowClip, current.gameCamera.transform.position, 1.0f);
    }
    
    /// <summary>
    /// Unlike the other sounds, this one plays at the collision point. The return value tells the
    /// caller whether any clip was played.
    /// </summary>
    public static bool PlayCollisionSound(Vector3 position)
    {
        int count = current.soundCollisionClips.Length;
        if (count > 0)
        {
            AudioSource.PlayClipAtPoint(current.soundCollisionClips[UnityEngine.Random.Range(0, count)], position, 1.0f);
            return true;
        }
        return false;
    }

    public static void HideVehicleButton()
    {
        current.vehicleButton.SetActive(false);
        current.cameraButton.SetActive(false);
    }

    public static void ShowVehicleButton()
    {
        current.vehicleButton.SetActive(true);
        current.cameraButton.SetActive(true);
    }

    /// <summary>
    /// Uses the same halving as the player marker in Update and keeps the marker's current z.
    /// Example: world (10, 3, 30) becomes map (5, 15).
    /// </summary>
    public static void ShowMapPoint1(Vector3 position)
    {
        position.x *= 0.5f;
        position.y = position.z * 0.5f;
        position.z = current.mapItemPoint1.localPosition.z;
        current.mapItemPoint1.localPosition = position;
        current.mapItemPoint1.gameObject.SetActive(true);
    }

    public static void ShowMapPoint2(Vector3 position)
    {
        position.x *= 0.5f;
        position.y = position.z * 0.5f;
        position.z = current.mapItemPoint2.localPosition.z;
        current.mapItemPoint2.localPosition = position;
        current.mapItemPoint2.gameObject.SetActive(true);
    }

    public static void HideMapPoints()
    {
        current.mapItemPoint1.gameObject.SetActive(false);
        current.mapItemPoint2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any pending hide is cancelled first, so a newer message gets its full time. Example: A for
    /// 10 s at t=0, then B for 3 s at t=5; B hides at t=8 and A's hide at t=10 never runs. Empty
    /// text hides the label at once.
    /// </summary>
    public static void ShowInfoMessage(string text, float time)
    {
        current.CancelInvoke("HideInfoMessage");
        if (text == String.Empty)
        {
            current.infoLabel.gameObject.SetActive(false);
        }
        else
        {
            current.infoLabel.text = text;
            current.infoLabel.gameObject.SetActive(true);
            current.Invoke("HideInfoMessage", time);
        }
    }

    /// <summary>
    /// Public because it is also called by name through Invoke.
    /// </summary>
    public void HideInfoMessage()
    {
        infoLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The map and the vehicle window never show together. Closing the vehicle window brings the
    /// map back only if the player left it on.
    /// </summary>
    public void ToogleVehicleWindow()
    {
        if (vehicleWindow.activeSelf)
        {
            if (mapActiveFlag) NGUITools.SetActive(mapWindow, true);
            NGUITools.SetActive(vehicleWindow, false);
        }
        else
        {
            NGUITools.SetActive(mapWindow, false);
            NGUITools.SetActive(vehicleWindow, true);
            PlayWindowSound();
        }
    }

    /// <summary>
    /// Flips the map and records the choice that other windows use when they restore it.
    /// </summary>
    public void ToogleMapWindow()
    {
        if (mapActiveFlag)
        {
            NGUITools.SetActive(mapWindow, false);
            mapActiveFlag = false;
        }
        else
        {
            NGUITools.SetActive(mapWindow, true);
            mapActiveFlag = true;
        }
    }

    /// <summary>
    /// After 8 seconds the logo gives way to the start window.
    /// </summary>
    void ShowLogoWindow()
    {
        logoWindow.SetActive(true);
        Invoke("ShowStartGameWindow", 8);
    }

    /// <summary>
    /// The "Free" child of the title is shown only in demo builds.
    /// </summary>
    public void ShowStartGameWindow()
    {
        logoWindow.SetActive(false);
        backgroundWindow.SetActive(false);
        // スタートウィンドウのパネルにあるタイトルのデモ表示
        startWindow.transform.FindChild("Panel/Title/Free").gameObject.SetActive(demo);

        startWindow.SetActive(true);
    }

    /// <summary>
    /// Vehicles are reset and the start vehicle is selected. Then ExecuteSuccess(false) is replayed
    /// for each mission already marked successful. ShowMissionWindow then opens the first
    /// unfinished mission, or ends the game flow if none is left.
    /// </summary>
    public void ContinueGame()
    {
        startWindow.SetActive(false);

        ResetVehicles();
        if (startVehicle != VehicleType.None)
        {
            UnlockVehicle(startVehicle);
            ChangeVehicle(startVehicle);
        }

        foreach (Mission mission in missions)
        {
            if (mission.Successed())
            {
                mission.ExecuteSuccess(false);
            }
        }
        ShowMissionWindow();
    }

    /// <summary>
    /// Asks for confirmation only when starting over would wipe existing progress.
    /// </summary>
    public void StartGame()
    {
        if (CanGameContinue())
        {
            ShowQuestion(QuestionType.NewGame);
        }
        else
        {
            StartNewGame();
        }
    }

    /// <summary>
    /// PlayerPrefs.DeleteAll clears every saved key, including GameSuccessed, so the final message
    /// can show again. With unlockAllVehicles, the six listed types are unlocked in addition to the
    /// start vehicle.
    /// </summary>
    public void StartNewGame()
    {
        PlayerPrefs.DeleteAll();

        // スタート車両を準備
        if (startVehicle != VehicleType.None)
        {
            UnlockVehicle(startVehicle);
        }

        // 全車両を準備
        if (unlockAllVehicles)
        {
            UnlockVehicle(VehicleType.Flatbed);
            UnlockVehicle(VehicleType.Forklift);
            UnlockVehicle(VehicleType.Platform);
            UnlockVehicle(VehicleType.Flusher);
            UnlockVehicle(VehicleType.Garbage);
            UnlockVehicle(VehicleType.RoadCleaner);
        }

        startWindow.SetActive(false);

        // メッセージウィンドウ
        List<string>messageList = new List<string>();

        // プロローグとチュートリアル
        messageList.Add(StringTable.GetString("Message.Welcome"));
        messageList.Add(StringTable.GetString("Message.Tutorial"));

        // メッセージウィンドウ
        ShowMessageWindow(StringTable.GetString("Message.Title"), messageList);
    }

    /// <summary>
    /// True only when every mission has succeeded, which includes an empty mission array.
    /// </summary>
    public static bool GameSuccessed()
    {
        foreach (Mission mission in current.missions)
        {
            if (!mission.Successed())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The break runs on the first pass whatever the result, so only the first mission is checked.
    /// No missions gives false. Since StartMission always takes the first unfinished mission in
    /// order, the first one having succeeded is the sign of saved progress.
    /// </summary>
    bool CanGameContinue()
    {
        bool continued = false;
        foreach (Mission mission in missions)
        {
            if (mission.Successed())
            {
                continued = true;
            }
            break;
        }
        return continued;
    }

    /// <summary>
    /// The mission button stays hidden once every mission has succeeded. The map window is shown
    /// here without checking mapActiveFlag.
    /// </summary>
    public void ShowGameUI()
    {
        if (!GameSuccessed())
        {
            missionButton.SetActive(true);
        }

        vehicleButton.SetActive(true);
        cameraButton.SetActive(true);

        mapButton.SetActive(true);
        NGUITools.SetActive(mapWindow, true);
    }

    /// <summary>
    /// Needs a running currentMission. Clearing it afterwards lets ShowMissionWindow list the next
    /// mission and lets ShowNextMissionInfo run.
    /// </summary>
    public static void ShowSuccessedWindow()
    {
        current.backgroundWindow.SetActive(true);
        current.currentMission.ShowSuccessed(current.successedWindow);
        current.currentMission = null;

        PlayWindowSound();
        if (GameSuccessed())
        {
            current.missionButton.SetActive(false);
        }
    }

    /// <summary>
    /// currentMission is kept, so ResetTask can restart the same mission from here.
    /// </summary>
    public static void ShowFailedWindow()
    {
        current.backgroundWindow.SetActive(true);
        current.currentMission.ShowFailed(current.failedWindow);

        PlayWindowSound();
    }

    public void CloseFailedWindow()
    {
        failedWindow.SetActive(false);
        backgroundWindow.SetActive(false);
        // ゲームUI表示
        ShowGameUI();
    }

    /// <summary>
    /// Cancelling first keeps repeated closes from queuing more than one reminder.
    /// </summary>
    public void CloseSuccessedWindow()
    {
        successedWindow.SetActive(false);
        backgroundWindow.SetActive(false);
        // ゲームUI表示
        ShowGameUI();

        // 次ミッションを促す
        CancelInvoke("ShowNextMissionInfo");
        Invoke("ShowNextMissionInfo", 4);
    }

    /// <summary>
    /// Runs only while no mission is active. Random.Range(1, 3) yields 1 or 2, choosing between two
    /// reminder strings shown for 10 seconds. If every mission has succeeded, the end-of-game
    /// message is shown instead.
    /// </summary>
    void ShowNextMissionInfo()
    {
        if (!currentMission)
        {
            bool notifyNextMission = true;
            foreach (Mission mission in missions)
            {
                if (mission.Successed() == false)
                {
                    int number = UnityEngine.Random.Range(1, 3);
                    ShowInfoMessage(StringTable.GetString("Task.NextMission." + number.ToString()), 10.0f);
                    PlayMissionSound();
                    notifyNextMission = false;
                    break;
                }
            }

            // ゲームクリアした場合
            if (notifyNextMission)
            {
                ShowGameSuccessWindow();
            }
        }
    }

    /// <summary>
    /// The demo shows its message every time. The full game shows its message only once, guarded by
    /// the GameSuccessed key, which is saved right away so the flag survives a quit.
    /// </summary>
    void ShowGameSuccessWindow()
    {
        if (demo)
        {
            ShowMessageWindow(StringTable.GetString("GameSucessed.Title"), StringTable.GetString("DemoSucessed.Message"));
        }
        else if (PlayerPrefs.GetInt("GameSuccessed", 0) == 0)
        {
            PlayerPrefs.SetInt("GameSuccessed", 1);
            PlayerPrefs.Save();

            ShowMessageWindow(StringTable.GetString("GameSucessed.Title"), StringTable.GetString("GameSucessed.Message"));
        }
    }

    /// <summary>
    /// Needs currentMission. When there is info text, the message window comes first and
    /// missionInfoFlag sends its close to the task window; otherwise the task window opens
    /// directly.
    /// </summary>
    public void ShowMissionInfoWindow()
    {
        if (currentMission.infoText != null)
        {
            missionInfoFlag = true;
            ShowMessageWindow(StringTable.GetString("Info.Title"), currentMission.infoText);
        }
        else
        {
            ShowTaskWindow();
        }
    }

    public void ShowTaskWindow()
    {
        missionWindow.SetActive(false);
        backgroundWindow.SetActive(true);
        currentMission.ShowTask(taskWindow);
        PlayWindowSound();
    }

    /// <summary>
    /// If the player has not driven anything yet, the start vehicle is unlocked and selected here.
    /// </summary>
    public void CloseTaskWindow()
    {
        taskWindow.SetActive(false);
        backgroundWindow.SetActive(false);
        // ゲームUI表示
        ShowGameUI();

        if ((currentVehicle == null) && (startVehicle != VehicleType.None))
        {
            UnlockVehicle(startVehicle);
            ChangeVehicle(startVehicle);
        }
    }

    /// <summary>
    /// Both close handlers run so that whichever of the task or failed windows was open is gone.
    /// Each close also calls ShowGameUI.
    /// </summary>
    public void ResetTask()
    {
        if (currentMission != null)
        {
            currentMission.ResetTask();
            CloseTaskWindow();
            CloseFailedWindow();
        }
    }

    /// <summary>
    /// Returns true when a window was opened: the running mission's info, or the next unfinished
    /// mission's description. Returns false when no mission is left. In that case it restores the
    /// game UI, selects the start vehicle if needed and shows the end-of-game message.
    /// </summary>
    public bool ShowMissionWindow()
    {
        // ミッションのInfoを表示
        if (currentMission != null)
        {
            HideInfoMessage();
            ShowMissionInfoWindow();
            return true;
        }
        else
        {
            foreach (Mission mission in missions)
            {
                if (mission.Successed() == false)
                {
                    backgroundWindow.SetActive(true);
                    mission.ShowMission(missionWindow);
                    PlayWindowSound();

                    HideInfoMessage();
                    return true;
                }
            }
            backgroundWindow.SetActive(false);
            // ゲームUI表示
            ShowGameUI();

            if ((currentVehicle == null) && (startVehicle != VehicleType.None))
            {
                UnlockVehicle(startVehicle);
                ChangeVehicle(startVehicle);
            }

            if (GameSuccessed())
            {
                missionButton.SetActive(false);
                ShowGameSuccessWindow();
            }
        }
        return false;
    }

    public void CloseMissionWindow()
    {
        missionWindow.SetActive(false);
        backgroundWindow.SetActive(false);
        // ゲームUI表示
        ShowGameUI();

        if ((currentVehicle == null) && (startVehicle != VehicleType.None))
        {
            UnlockVehicle(startVehicle);
            ChangeVehicle(startVehicle);
        }
    }

    /// <summary>
    /// Starts the first unfinished mission, makes it current and opens its info. The loop does
    /// nothing once every mission has succeeded.
    /// </summary>
    public void StartMission()
    {
        foreach (Mission mission in missions)
        {
            if (mission.Successed() == false)
            {
                missionWindow.SetActive(false);
                mission.StartMission();
                currentMission = mission;

                ShowMissionInfoWindow();

                //ターゲットクリア
                startMissionNumber = 0;
                break;
            }
        }
    }

    /// <summary>
    /// The type is stored for QuestionYes and QuestionNo. The exit text depends on whether a
    /// mission is running.
    /// </summary>
    void ShowQuestion(QuestionType type)
    {
        questionType = type;

        switch (type)
        {
            case QuestionType.NewGame:
                ShowQuestionWindow(StringTable.GetString("New"), StringTable.GetString("NewGame.Question"));
                break;
            case QuestionType.ExitGame:
                ShowQuestionWindow(StringTable.GetString("ExitGame.Title"),
                    (currentMission == null) ? StringTable.GetString("ExitGame.QuestionNoMission") : StringTable.GetString("ExitGame.QuestionMission"));
                break;
        }
    }

    /// <summary>
    /// If a modal is open, the first active one in the order message, mission, task, success,
    /// failed is hidden and remembered. Only that one window can be restored. The start window is
    /// hidden in every case, and QuestionNo reopens it for a declined new game.
    /// </summary>
    void ShowQuestionWindow(string title, string message)
    {
        startWindow.SetActive(false);
        if (backgroundWindow.activeSelf)
        {
            // 今表示されているウィンドウを退避
            savedActiveWindow = null;

            if (messageWindow.activeInHierarchy)
            {
                savedActiveWindow = messageWindow;
            }
            if (savedActiveWindow == null)
            {
                if (missionWindow.activeInHierarchy)
                {
                    savedActiveWindow = missionWindow;
                }
            }
            if (savedActiveWindow == null)
            {
                if (taskWindow.activeInHierarchy)
                {
                    savedActiveWindow = taskWindow;
                }
            }
            if (savedActiveWindow == null)
            {
                if (successedWindow.activeInHierarchy)
                {
                    savedActiveWindow = successedWindow;
                }
            }
            if (savedActiveWindow == null)
            {
                if (failedWindow.activeInHierarchy)
                {
                    savedActiveWindow = failedWindow;
                }
            }

            if (savedActiveWindow != null)
            {
                savedActiveWindow.SetActive(false);
            }
        }

        backgroundWindow.SetActive(true);
        GameObject window = current.questionWindow;
        Transform windowTransform = window.transform;

        // Both buttons are shrunk to zero and their scale tweens restarted, so they animate in
        // each time the question appears.
        ResetTweenScale(windowTransform, "Panel/YesButton");
        ResetTweenScale(windowTransform, "Panel/NoButton");

        UILabel titleLabel = windowTransform.FindChild("Panel/Title").GetComponent<UILabel>();
        titleLabel.text = title;

        UILabel questionLabel = windowTransform.FindChild("Panel/Question").GetComponent<UILabel>();
        questionLabel.text = message;
        window.SetActive(true);
    }

    /// <summary>
    /// ShowGameUI runs before the chosen action, so StartNewGame's message window opens on top of
    /// the game UI.
    /// </summary>
    public void QuestionYes()
    {
        questionWindow.SetActive(false);
        backgroundWindow.SetActive(false);
        ShowGameUI();

        switch (questionType)
        {
            case QuestionType.NewGame:
                StartNewGame();
                break;
            case QuestionType.ExitGame:
                Quit();break;
        }
    }

    /// <summary>
    /// A restored window keeps the background active. Without one, the background is hidden and the
    /// game UI returns. Declining a new game goes back to the start window.
    /// </summary>
    public void QuestionNo()
    {
        if (savedActiveWindow != null)
        {
            savedActiveWindow.SetActive(true);
            savedActiveWindow = null;
        }
        else
        {
            backgroundWindow.SetActive(false);
            // ゲームUI表示
            ShowGameUI();
        }
        questionWindow.SetActive(false);

        switch (questionType)
        {
            case QuestionType.NewGame:
                ShowStartGameWindow();
                break;
            case QuestionType.ExitGame:
                break;
        }
    }

    /// <summary>
    /// Needs at least one entry, and it removes the first entry from the caller's list. Example:
    /// [A, B, C] shows A now; B and C join the queue after any pages already waiting.
    /// </summary>
    public static void ShowMessageWindow(string title, List<string> messageList)
    {
        string firstText = messageList[0];
        messageList.RemoveAt(0);
        foreach (string text in messageList)
        {
            current.messageList.Add(text);
        }
        ShowMessageWindow(title, firstText);
    }

    /// <summary>
    /// Leaves the queue alone and overwrites the title and text. Pages already queued will follow
    /// this one.
    /// </summary>
    public static void ShowMessageWindow(string title, string message)
    {
        current.backgroundWindow.SetActive(true);
        GameObject window = current.messageWindow;
        Transform windowTransform = window.transform;

        ResetTweenScale(windowTransform, "Panel/OkButton");

        UILabel titleLabel = windowTransform.FindChild("Panel/Title").GetComponent<UILabel>();
        titleLabel.text = title;

        UILabel messageLabel = windowTransform.FindChild("Panel/Message").GetComponent<UILabel>();
        messageLabel.text = message;
        window.SetActive(true);

        PlayWindowSound();
    }

    /// <summary>
    /// Mission info goes straight to the task window and leaves the queue alone. With an empty
    /// queue the window closes: with no vehicle yet it continues to ShowMissionWindow, otherwise
    /// play resumes. With pages left, the next one replaces the text and keeps the title of the
    /// first page.
    /// </summary>
    public void CloseMessageWindow()
    {
        if (missionInfoFlag)
        {
            missionInfoFlag = false;
            messageWindow.SetActive(false);
            ShowTaskWindow();
        }
        else
        {
            if (messageList.Count == 0)
            {
                messageWindow.SetActive(false);

                if (currentVehicle == null)
                {
                    ShowMissionWindow();
                }
                else
                {
                    backgroundWindow.SetActive(false);
                    // ゲームUI表示
                    ShowGameUI();
                }
            }
            else
            {
                string text = messageList[0];
                messageList.RemoveAt(0);

                GameObject window = messageWindow;
                Transform windowTransform = window.transform;

                ResetTweenScale(windowTransform, "Panel/OkButton");

                UILabel messageLabel = windowTransform.FindChild("Panel/Message").GetComponent<UILabel>();
                messageLabel.text = text;
                PlayWindowSound();

                // 一度非アクティブにすることでTweenを初期化
                window.SetActive(false);
                window.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The named child must exist and carry a TweenScale. Starting it from zero scale and resetting
    /// the tween makes it play from the beginning when the window appears.
    /// </summary>
    public static void ResetTweenScale(Transform windowTransform, string name)
    {
        Transform t = windowTransform.FindChild(name);
        t.localScale = Vector3.zero;
        TweenScale ts = t.GetComponent<TweenScale>();
        ts.Reset();
        ts.enabled = true;
    }

    public static PathManager GetPathManager()
    {
        return current.pathManager;
    }

    /// <summary>
    /// Restores the sleep setting saved in Awake before exiting; Application.Quit has no effect
    /// inside the editor.
    /// </summary>
    public void Quit()
    {
        Screen.sleepTimeout = screenSavedSleepTimeout;
        Application.Quit();
    }
}
