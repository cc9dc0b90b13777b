/*
 * Animates three fold-out covers (left, right, rear) on a vehicle between their starting rotations
 * and half-turned target rotations, and ties that motion to driving and cargo. The flatbed action
 * is accepted only while the vehicle stands still. It locks driving and sets coverSpeed, and
 * Update then advances the shared coverInterpolator and rotates all three covers from it. At the
 * start end (0) driving is unlocked and cargo overlapping a trigger is gathered through
 * AppendCargo and attached; at the far end (1) all cargo is detached. Collisions on the covers
 * record a direction and a short timer, which Update checks before moving the covers further.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Vehicle), typeof(VehicleUI))]
public class Flatbed : GameVehicle
{
    private Vehicle vehicle;
    private VehicleUI vehicleUI;
    
    private Transform leftCover;
    private Collider leftCollider;
    
    private Quaternion leftInitialRotation;
    private Quaternion leftTargetRotation;

    private Transform rightCover;
    private Collider rightCollider;
    
    private Quaternion rightInitialRotation;
    private Quaternion rightTargetRotation;

    private Transform rearCover;
    private Collider rearCollider;
    
    private Quaternion rearInitialRotation;
    private Quaternion rearTargetRotation;

    private List<Cargo> cargoList;
    /// <summary>
    /// Child named CargoTrigger, kept inactive except while AttachCargos or DettachCargos runs.
    /// </summary>
    private GameObject cargoTrigger;

    /// <summary>
    /// Direction of cover travel: +1 toward the target rotations, -1 back toward the initial ones,
    /// 0 when idle.
    /// </summary>
    private float coverSpeed;
    /// <summary>
    /// Shared 0..1 position of all three covers; 0 is the initial pose and 1 the target pose.
    /// </summary>
    private float coverInterpolator;
    /// <summary>
    /// Seconds during which a recent cover hit still counts; HandleCollision sets it to 0.25 and
    /// Update counts it down only while the vehicle is stationary.
    /// </summary>
    private float collisionTimer;
    /// <summary>
    /// Sign of coverSpeed at the most recent cover hit, compared in Update against the current
    /// direction.
    /// </summary>
    private float collisionSign;
 
    void Start()
    {
        cargoList = new List<Cargo>();
        vehicleType = VehicleType.Flatbed;

        Transform transform = base.transform;
        vehicle = gameObject.GetComponent<Vehicle>();
        vehicleUI = gameObject.GetComponent<VehicleUI>();

        cargoTrigger = transform.FindChild("CargoTrigger").gameObject;
        cargoTrigger.SetActive(false);

        // Left cover
        leftCover = transform.FindChild("Left");
        leftCollider = leftCover.collider;
        leftInitialRotation = leftCover.localRotation;
        // Each target is the initial local rotation turned a half turn about a parent-space axis,
        // because the extra rotation is multiplied on the left; left and right use opposite signs
        // about forward.
        leftTargetRotation = Quaternion.AngleAxis(-180, Vector3.forward) * leftInitialRotation;

        // Right cover
        rightCover = transform.FindChild("Right");
        rightCollider = rightCover.collider;
        rightInitialRotation = rightCover.localRotation;
        rightTargetRotation = Quaternion.AngleAxis(180, Vector3.forward) * rightInitialRotation;

        // Rear cover
        rearCover = transform.FindChild("Rear");
        rearCollider = rearCover.collider;
        rearInitialRotation = rearCover.localRotation;
        rearTargetRotation = Quaternion.AngleAxis(180, Vector3.right) * rearInitialRotation;
    }

    void Update()
    {
        if (vehicle.absoluteVelocity != 0f)
        {
            // Starting to move with the covers at rest gathers cargo and attaches it; because the
            // work UI is hidden here, this happens once per start of motion.
            if (vehicleUI.workUI.activeSelf && coverInterpolator == 0f)
            {
                vehicleUI.workUI.SetActive(false);
                StartCoroutine("AttachCargos");
            }
        }
        else
        {
            if (!vehicleUI.workUI.activeSelf)
            {
                vehicleUI.workUI.SetActive(true);
            }

            // Counts down toward 0 and never goes below it.
            collisionTimer = Mathf.Max(collisionTimer - Time.deltaTime, 0f);
            if (coverSpeed != 0f)
            {
                // Mathf.Sign returns 1 for 0. After a hit while moving toward the target,
                // coverSpeed stays positive and matches collisionSign, so motion pauses with a
                // message while contact keeps renewing the timer. After a hit while returning,
                // coverSpeed was flipped positive and no longer matches, so the covers head back
                // toward the target.
                if (collisionTimer > 0f && collisionSign == Mathf.Sign(coverSpeed))
                {
                    GameManager.ShowInfoMessage(StringTable.GetString("Fladbed.UnableLock"), 3f);
                    return;
                }

                // 0.5 per second at speed ±1 means a full travel takes 2 seconds; at 0.02 s per
                // frame the interpolator moves 0.01 a frame.
                coverInterpolator = Mathf.Clamp01(coverInterpolator + Time.deltaTime * coverSpeed * 0.5f);

                // Clamp01 lands exactly on 0 or 1, so these exact comparisons catch the ends.
                if (coverInterpolator == 0f)
                {
                    coverSpeed = 0f;
                    vehicle.driveLocked = false;

                    if (!vehicleUI.driveUI.activeInHierarchy)
                    {
                        vehicleUI.driveUI.SetActive(true);
                    }

                    StartCoroutine("AttachCargos");
                }
                else if (coverInterpolator == 1f)
                {
                    coverSpeed = 0f;
                    DettachCargos();
                }

                // Also runs on the frame an end is reached, so the covers are placed exactly on
                // their end pose.
                leftCover.localRotation = Quaternion.Lerp(leftInitialRotation, leftTargetRotation, coverInterpolator);
                rightCover.localRotation = Quaternion.Lerp(rightInitialRotation, rightTargetRotation, coverInterpolator);
                rearCover.localRotation = Quaternion.Lerp(rearInitialRotation, rearTargetRotation, coverInterpolator);
            }
        }
    }

    private void HandleCollision(Collision collision)
    {
        bool coverHit = false;

        foreach (ContactPoint contact in collision.contacts)
        {
            // Both sides of each contact are checked, so a cover counts whether it is reported as
            // this collider or as the other one.
            if (leftCollider == contact.otherCollider || rightCollider == contact.otherCollider || rearCollider == contact.otherCollider)
            {
                coverHit = true;
                break;
            }
            else if (leftCollider == contact.thisCollider || rightCollider == contact.thisCollider || rearCollider == contact.thisCollider)
            {
                coverHit = true;
                break;
            }
        }

        if (coverHit)
        {
            // Mathf.Sign(0) is 1, so multiplying by the sign turns coverSpeed into its absolute
            // value: +1 stays +1, -1 becomes +1, 0 stays 0.
            collisionSign = Mathf.Sign(coverSpeed);
            coverSpeed *= collisionSign;
            collisionTimer = 0.25f;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        HandleCollision(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        HandleCollision(collision);
    }

    /// <summary>
    /// Ignored while the vehicle moves. Locks driving and hides the vehicle button until
    /// AttachCargos or DettachCargos shows it again. From idle it starts toward the target when at
    /// 0 and back toward the start otherwise; while moving it reverses.
    /// </summary>
    void OnActionFlatbed()
    {
        if (vehicle.absoluteVelocity == 0f)
        {
            vehicle.driveLocked = true;

            if (vehicleUI.driveUI.activeSelf)
            {
                vehicleUI.driveUI.SetActive(false);
            }

            GameManager.HideVehicleButton();

            if (coverSpeed == 0f)
            {
                if (coverInterpolator == 0f)
                {
                    coverSpeed = 1f;
                }
                else
                {
                    coverSpeed = -1f;
                }
            }
            else if (coverSpeed > 0)
            {
                coverSpeed = -1;
            }
            else
            {
                coverSpeed = 1;
            }
        }
    }

    void OnVehicleEnable()
    {
        enabled = true;

        if (vehicle.absoluteVelocity != 0)
        {
            if (vehicleUI.workUI.activeSelf && coverInterpolator == 0f)
            {
                vehicleUI.workUI.SetActive(false);
            }
        }
        else if (!vehicleUI.workUI.activeSelf)
        {
            vehicleUI.workUI.SetActive(true);
        }

        if (coverInterpolator != 0f && vehicleUI.driveUI.activeSelf)
        {
            vehicleUI.driveUI.SetActive(false);
        }

        // Releasing everything and re-gathering at rest rebuilds cargoList from what overlaps the
        // trigger now; with the covers away from rest, cargo stays released.
        DettachCargos();
        if (coverInterpolator == 0f)
        {
            StartCoroutine("AttachCargos");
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

    private IEnumerator AttachCargos()
    {
        cargoTrigger.SetActive(true);

        // Waits for a fixed-step update with the trigger active, so overlaps can reach AppendCargo
        // before the list is attached.
        yield return new WaitForFixedUpdate();

        foreach (Cargo cargo in cargoList)
        {
            cargo.Attach(transform);
        }

        cargoTrigger.SetActive(false);

        GameManager.ShowVehicleButton();
    }

    private void DettachCargos()
    {
        cargoTrigger.SetActive(true);

        foreach (Cargo cargo in cargoList)
        {
            cargo.Dettach();
        }

        // Emptied after release, so the next AttachCargos starts from a fresh overlap check.
        cargoList.Clear();
        cargoTrigger.SetActive(false);

        GameManager.ShowVehicleButton();
    }

    public void AppendCargo(Cargo cargo)
    {
        bool found = false;

        // Linear scan with ==; the same cargo can arrive several times, once for each of its child
        // colliders entering the trigger.
        foreach (Cargo item in cargoList)
        {
            if (item == cargo)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            cargoList.Add(cargo);
        }
    }

    public override void Reset()
    {
        // Returns every cover field and pose to the initial state before releasing cargo and
        // unlocking driving.
        coverSpeed = 0f;
        coverInterpolator = 0f;
        collisionTimer = 0f;
        collisionSign = 0f;

        leftCover.localRotation = leftInitialRotation;
        rightCover.localRotation = rightInitialRotation;
        rearCover.localRotation = rearInitialRotation;

        DettachCargos();
        vehicle.driveLocked = false;

        base.Reset();
    }
}
