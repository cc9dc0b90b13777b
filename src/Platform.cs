using System;
using UnityEngine;

/// <summary>
/// Aerial work platform: outriggers and a boom with a basket; driving is only possible while
/// everything is at rest (driveMode). The outriggers go down only while the vehicle stands and
/// the boom is stowed; the boom turns, rises and extends only on fully lowered outriggers. Any
/// active stage locks driving and makes the vehicle kinematic.
/// </summary>
[RequireComponent(typeof(Vehicle), typeof(VehicleUI))]
public class Platform : GameVehicle
{
    [FlagsAttribute]
    enum Flag
    {
        /// <summary>
        /// None is its own bit, so driveMode holds only while no other flag is set.
        /// </summary>
        None = 1 << 0,
        OutRig = 1 << 1,
        Turn = 1 << 2,
        Move = 1 << 3,
        Piston = 1 << 4,
        Boom = Turn | Move | Piston,
    }

    private Vehicle vehicle;
    private VehicleUI vehicleUI;

    private Flag platformFlags = Flag.None;

    private Transform outRigTransform;
    private Vector3 outRigInitialPosition;
    private Vector3 outRigTargetPosition;
    private float outRigDirection;
    private float outRigInterpolator;

    private Transform turnTransform;
    private Quaternion turnInitialRotation;
    private Quaternion turnTargetRotation;
    private float turnDirection;
    private float turnInterpolator;

    private Transform moveTransform;
    private Quaternion moveInitialRotation;
    private Quaternion moveTargetRotation;
    private float moveDirection;
    private float moveInterpolator;

    private Transform pistonTransform;
    private Vector3 pistonInitialPosition;
    private Vector3 pistonTargetPosition;
    private float pistonDirection;
    private float pistonInterpolator;

    private Transform basketTransform;
    private Quaternion basketInitialRotation;

    public bool driveMode
    {
        get
        {
            return platformFlags == Flag.None;
        }
    }

    void Start()
    {
        vehicleType = VehicleType.Platform;

        Transform transform = base.transform;
        vehicle = gameObject.GetComponent<Vehicle>();
        vehicleUI = gameObject.GetComponent<VehicleUI>();

        // The outriggers go 0.6 down to the ground.
        outRigTransform = transform.FindChild("OutRig");
        outRigInitialPosition = outRigTransform.localPosition;
        outRigTargetPosition = outRigInitialPosition + new Vector3(0f, -0.6f, 0f);

        // The boom turns 90 degrees to the right, rises by 60 degrees and extends by 4 metres.
        turnTransform = transform.FindChild("Boom");
        turnInitialRotation = turnTransform.localRotation;
        turnTargetRotation = Quaternion.AngleAxis(90, Vector3.up) * turnInitialRotation;

        moveTransform = transform.FindChild("Boom/Arm");
        moveInitialRotation = moveTransform.localRotation;
        moveTargetRotation = Quaternion.AngleAxis(-60, Vector3.right) * moveInitialRotation;

        pistonTransform = transform.FindChild("Boom/Arm/Piston");
        pistonInitialPosition = pistonTransform.localPosition;
        pistonTargetPosition = pistonInitialPosition + new Vector3(0f, 0f, 4.0f);

        basketTransform = transform.FindChild("Boom/Arm/Piston/Basket");
        basketInitialRotation = basketTransform.localRotation;
    }

    void Update()
    {
        ShowWorkUI();

        // Snapshot of the flags before this frame, used to lock or free driving only on a change.
        Flag flags = platformFlags;

        // The outriggers move only while the vehicle stands and the boom is stowed.
        if ((platformFlags & Flag.Boom) == 0)
        {
            if (outRigDirection != 0f && vehicle.absoluteVelocity == 0f)
            {
                // 0.5 per second lowers them in 2 seconds.
                outRigInterpolator = Mathf.Clamp01(outRigInterpolator + (outRigDirection * Time.deltaTime * 0.5f));
                outRigTransform.localPosition = Vector3.Lerp(outRigInitialPosition, outRigTargetPosition, outRigInterpolator);

                platformFlags |= Flag.OutRig;
            }

            if (outRigInterpolator == 0f)
            {
                platformFlags &= ~Flag.OutRig;
            }
        }

        // The boom moves only on fully lowered outriggers.
        if (outRigInterpolator == 1f)
        {
            if (turnDirection != 0f)
            {
                // 0.2 per second makes a full turn take 5 seconds.
                turnInterpolator = Mathf.Clamp01(turnInterpolator + (turnDirection * Time.deltaTime * 0.2f));
                turnTransform.localRotation = Quaternion.Lerp(turnInitialRotation, turnTargetRotation, turnInterpolator);

                platformFlags |= Flag.Turn;
            }

            if (moveDirection != 0f)
            {
                // 0.25 per second raises the arm fully in 4 seconds; the basket stays level.
                moveInterpolator = Mathf.Clamp01(moveInterpolator + (moveDirection * Time.deltaTime * 0.25f));
                moveTransform.localRotation = Quaternion.Lerp(moveInitialRotation, moveTargetRotation, moveInterpolator);
                basketTransform.localRotation = Quaternion.Inverse(moveTransform.localRotation) * moveInitialRotation * basketInitialRotation;

                platformFlags |= Flag.Move;
            }

            if (pistonDirection != 0f)
            {
                // 0.25 per second extends the arm fully in 4 seconds.
                pistonInterpolator = Mathf.Clamp01(pistonInterpolator + (pistonDirection * Time.deltaTime * 0.25f));
                pistonTransform.localPosition = Vector3.Lerp(pistonInitialPosition, pistonTargetPosition, pistonInterpolator);

                platformFlags |= Flag.Piston;
            }
        }

        if (turnInterpolator == 0f)
        {
            platformFlags &= ~Flag.Turn;
        }

        if (moveInterpolator == 0f)
        {
            platformFlags &= ~Flag.Move;
        }

        if (pistonInterpolator == 0f)
        {
            platformFlags &= ~Flag.Piston;
        }

        ApplyStage(flags != platformFlags);

        // Work load raises engine rpm to 1000 while any stage is active.
        vehicle.loadRpm = platformFlags == Flag.None ? 0f : 1000f;
    }

    void OnVehicleEnable()
    {
        enabled = true;

        // Restores UI and physics to match the current stage when control returns.
        ShowWorkUI();
        ApplyStage(true);
    }

    /// <summary>
    /// The work UI shows only while the vehicle stands.
    /// </summary>
    void ShowWorkUI()
    {
        bool standing = vehicle.absoluteVelocity == 0f;
        if (vehicleUI.workUI.activeSelf != standing)
        {
            vehicleUI.workUI.SetActive(standing);
        }
    }

    /// <summary>
    /// In drive mode physics is on and the drive UI shown; any active stage makes the vehicle
    /// kinematic and hides it. Driving is locked or freed only when the stage has changed.
    /// </summary>
    void ApplyStage(bool changed)
    {
        bool drive = platformFlags == Flag.None;
        vehicle.SetKinematic(!drive);

        if (changed)
        {
            vehicle.driveLocked = !drive;
        }

        if (vehicleUI.driveUI.activeSelf != drive)
        {
            vehicleUI.driveUI.SetActive(drive);
        }
    }

    void OnVehicleDisable()
    {
        enabled = false;

        if (vehicleUI.workUI.activeSelf)
        {
            vehicleUI.workUI.SetActive(false);
        }
    }

    /// <summary>
    /// A positive value lowers the outriggers, a negative one raises them.
    /// </summary>
    void OnActionPlatformOutRig(float value)
    {
        outRigDirection = value;
    }

    void OnActionPlatformTurn(float value)
    {
        turnDirection = value;
    }

    void OnActionPlatformMove(float value)
    {
        moveDirection = value;
    }

    void OnActionPlatformPiston(float value)
    {
        pistonDirection = value;
    }

    /// <summary>
    /// Stows everything instantly and frees driving before the base reset.
    /// </summary>
    public override void Reset()
    {
        outRigDirection = 0f;
        outRigInterpolator = 0f;
        turnDirection = 0f;
        turnInterpolator = 0f;
        moveDirection = 0f;
        moveInterpolator = 0f;
        pistonDirection = 0f;
        pistonInterpolator = 0f;
        platformFlags = Flag.None;

        outRigTransform.localPosition = outRigInitialPosition;
        turnTransform.localRotation = turnInitialRotation;
        moveTransform.localRotation = moveInitialRotation;
        pistonTransform.localPosition = pistonInitialPosition;
        basketTransform.localRotation = basketInitialRotation;

        vehicle.driveLocked = false;

        base.Reset();
    }
}
