/*
 * Drives the work mode of a vehicle with a cap that turns, a tube start that slides, and a
 * two-stage tube that extends into a canal. Input handlers only store signed directions. Update
 * advances separate 0..1 interpolators from those directions, moves the transforms and keeps bit
 * flags saying which parts are away from rest. While any part is away from rest, the vehicle is
 * kinematic, its drive UI is hidden and the camera follows a separate target. When all parts are
 * back, driving returns and the current canal is reset. EnterCanal and ExitCanal set the current
 * canal, and holding the tube fully extended in an entered canal for eight seconds marks that
 * canal ready.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Vehicle), typeof(VehicleUI))]
public class Flusher : GameVehicle
{
    /// <summary>
    /// None is bit 0 rather than zero, so it stays set under |= and &amp;= ~. flusherFlags equals
    /// None exactly when no Turn, Move or Tube bit is set, and it starts there.
    /// </summary>
    [FlagsAttribute]
    enum Flag
    {
        None = 1 << 0,
        Turn = 1 << 1,
        Move = 1 << 2,
        Tube = 1 << 3,
    }

    public GameObject uiTurnAndMove;
    public GameObject uiTube;

    [Range(0.0f, 1.0f)]
    public float soundTubeVolume = 1.0f;
    [Range(-3.0f, 3.0f)]
    public float soundTubePitch = 1.0f;
    public AudioClip soundTubeClip;
    private AudioSource soundTubeSource;

    [Range(0.0f, 1.0f)]
    public float soundFlusherVolume = 1.0f;
    [Range(-3.0f, 3.0f)]
    public float soundFlusherPitch = 1.0f;
    public AudioClip soundFlusherClip;
    private AudioSource soundFlusherSource;

    [Range(0.0f, 1.0f)]
    public float soundCleanVolume = 1.0f;
    [Range(-3.0f, 3.0f)]
    public float soundCleanPitch = 1.0f;
    public AudioClip soundCleanClip;
    private AudioSource soundCleanSource;

    /// <summary>
    /// Seconds of continuous full extension needed to clean a canal; set back to 8 when cleaning
    /// starts or completes, and on enable and reset.
    /// </summary>
    private float cleanTimer = 8.0f;

    private Vehicle vehicle;
    private VehicleUI vehicleUI;

    private Flag flusherFlags = Flag.None;

    private Transform turnTransform;
    private Quaternion turnInitialRotation;
    private Quaternion turnTargetRotation;
    /// <summary>
    /// Input direction from OnActionFlusherTurn; 0 leaves the cap where it is.
    /// </summary>
    private float turnDirection;
    private float turnInterpolator;

    private Transform moveTransform;
    private Vector3 moveInitialPosition;
    private Vector3 moveTargetPosition;
    private float moveInterpolator;
    private float moveDirection;

    /// <summary>
    /// Positive extends and negative retracts; set from the negated tube input.
    /// </summary>
    private float tubeDirection;
    private Transform tube1Transform;
    private Vector3 tube1InitialPosition;
    private Vector3 tube1TargetPosition;
    private float tube1Interpolator;
    private Transform tube2Transform;
    private Vector3 tube2InitialPosition;
    private Vector3 tube2TargetPosition;
    private float tube2Interpolator;
    /// <summary>
    /// Canal the tube is working in; the first stage may pass 0.8 only while this canal's enterFlag
    /// is true.
    /// </summary>
    private Canal currentCanal;

    private GameObject cameraTarget;

    /// <summary>
    /// True only while no Turn, Move or Tube bit is set.
    /// </summary>
    public bool driveMode
    {
        get
        {
            return flusherFlags == Flag.None;
        }
    }

    void Start()
    {
        vehicleType = VehicleType.Flusher;

        Transform transform = base.transform;
        vehicle = gameObject.GetComponent<Vehicle>();
        vehicleUI = gameObject.GetComponent<VehicleUI>();

        cameraTarget = transform.FindChild("CameraTarget").gameObject;

        turnTransform = transform.FindChild("Cap/Cap-Attachment");
        turnInitialRotation = turnTransform.localRotation;
        // The target is the cap turned a quarter turn about the parent's forward axis.
        turnTargetRotation = Quaternion.AngleAxis(-90, Vector3.forward) * turnInitialRotation;

        moveTransform = transform.FindChild("Cap/Cap-Attachment/TubeStart");
        moveInitialPosition = moveTransform.localPosition;
        // The tube start slides 0.55 units along its parent's negative x axis.
        moveTargetPosition = moveInitialPosition + new Vector3(-0.55f, 0f, 0f);

        tube1Transform = transform.FindChild("Cap/Cap-Attachment/TubeStart/Tube1/Tube2");
        tube1InitialPosition = tube1Transform.localPosition;
        // Extension offsets along negative local z: 1.1 for this stage and 0.8 for the end piece
        // below.
        tube1TargetPosition = tube1InitialPosition + new Vector3(0f, 0f, -1.1f);
        tube2Transform = transform.FindChild("Cap/Cap-Attachment/TubeStart/Tube1/Tube2/TubeEnd");
        tube2InitialPosition = tube2Transform.localPosition;
        tube2TargetPosition = tube2InitialPosition + new Vector3(0f, 0f, -0.8f);

        Transform collisionTransform = transform.FindChild("Collision");
        // Keeps the extending tube end from colliding with the vehicle's own collision body.
        Physics.IgnoreCollision(collisionTransform.gameObject.collider, tube2Transform.collider);

        // Each source is added only when its clip is assigned; all loop and use priority 0, the
        // highest on Unity's scale.
        if (soundTubeClip != null)
        {
            soundTubeSource = gameObject.AddComponent<AudioSource>();
            soundTubeSource.clip = soundTubeClip;
            soundTubeSource.volume = soundTubeVolume;
            soundTubeSource.pitch = soundTubePitch;
            soundTubeSource.priority = 0;
            soundTubeSource.loop = true;
        }

        if (soundFlusherClip != null)
        {
            soundFlusherSource = gameObject.AddComponent<AudioSource>();
            soundFlusherSource.clip = soundFlusherClip;
            soundFlusherSource.volume = soundFlusherVolume;
            soundFlusherSource.pitch = soundFlusherPitch;
            soundFlusherSource.priority = 0;
            soundFlusherSource.loop = true;
        }

        if (soundCleanClip != null)
        {
            soundCleanSource = gameObject.AddComponent<AudioSource>();
            soundCleanSource.clip = soundCleanClip;
            soundCleanSource.volume = soundCleanVolume;
            soundCleanSource.pitch = soundCleanPitch;
            soundCleanSource.priority = 0;
            soundCleanSource.loop = true;
        }
    }

    void Update()
    {
        if (vehicle.absoluteVelocity != 0f)
        {
            if (vehicleUI.workUI.activeSelf)
            {
                vehicleUI.workUI.SetActive(false);
            }
        }
        else if (!vehicleUI.workUI.activeSelf)
        {
            vehicleUI.workUI.SetActive(true);
        }

        float turnSoundVolume = 0;
        float moveSoundVolume = 0;

        // Snapshot taken before this frame's changes; compared with flusherFlags below so the
        // camera switches only on the frame the mode changes.
        Flag flags = flusherFlags;

        // While the tube is out, turning and moving are frozen and their UI is hidden.
        if ((flusherFlags & Flag.Tube) == Flag.Tube)
        {
            if (uiTurnAndMove.activeSelf)
            {
                uiTurnAndMove.SetActive(false);
            }
        }
        else
        {
            if (turnDirection != 0f)
            {
                // 0.15 per second at full input, so a full quarter turn takes about 6.7 s.
                turnInterpolator = Mathf.Clamp01(turnInterpolator + (turnDirection * Time.deltaTime * 0.15f));
                turnTransform.localRotation = Quaternion.Lerp(turnInitialRotation, turnTargetRotation, turnInterpolator);
                // The sound plays only while the cap is strictly between its ends; pushing against
                // a clamped end is silent.
                if (turnInterpolator == 0f || turnInterpolator == 1f)
                {
                    turnSoundVolume = 0f;
                }
                else
                {
                    turnSoundVolume = 1f;
                }

                flusherFlags |= Flag.Turn;
            }

            // The Turn bit is cleared by pose, not by input: once the rotation is within a dot
            // product of 0.99999 of the start, it snaps back and counts as at rest.
            float turnDirectionProduct = Quaternion.Dot(turnTransform.localRotation, turnInitialRotation);
            if (turnDirectionProduct >= 0.99999f)
            {
                turnTransform.localRotation = turnInitialRotation;
                flusherFlags &= ~Flag.Turn;
            }

            if (moveDirection != 0f)
            {
                // 0.3 per second, about 3.3 s for the full slide; the Move bit clears only when
                // the slide is exactly back at 0.
                moveInterpolator = Mathf.Clamp01(moveInterpolator + (moveDirection * Time.deltaTime * 0.3f));
                moveTransform.localPosition = Vector3.Lerp(moveInitialPosition, moveTargetPosition, moveInterpolator);
                if (moveInterpolator == 0f || moveInterpolator == 1f)
                {
                    moveSoundVolume = 0f;
                }
                else
                {
                    moveSoundVolume = 1f;
                }

                flusherFlags |= Flag.Move;
            }

            if (moveInterpolator == 0f)
            {
                flusherFlags &= ~Flag.Move;
            }
        }

        if (tubeDirection == 0f)
        {
            if (soundCleanSource.isPlaying)
            {
                soundCleanSource.Stop();
            }
        }
        else
        {
            flusherFlags |= Flag.Tube;

            if (tubeDirection > 0f)
            {
                // The first stage extends at 0.5 per second. Without an entered canal it stops at
                // 0.8, so the end piece, which waits for this stage to reach 1, cannot extend.
                tube1Interpolator = Mathf.Clamp01(tube1Interpolator + (tubeDirection * Time.deltaTime * 0.5f));
                if (currentCanal == null || !currentCanal.enterFlag)
                {
                    if (tube1Interpolator > 0.8f)
                    {
                        tube1Interpolator = 0.8f;
                    }
                }

                if (tube1Interpolator == 1f)
                {
                    tube2Interpolator = Mathf.Clamp01(tube2Interpolator + (tubeDirection * Time.deltaTime * 0.5f));
                    // Cleaning runs only at full extension on a canal not yet ready. The first
                    // frame starts the loop silent and shows the message for the 8 s the timer
                    // holds.
                    if (tube2Interpolator == 1f && !currentCanal.readyFlag)
                    {
                        if (!soundCleanSource.isPlaying)
                        {
                            soundCleanSource.volume = 0f;
                            soundCleanSource.Play();
                            cleanTimer = 8.0f;
                            GameManager.ShowInfoMessage(StringTable.GetString("Task.Cleaning"), cleanTimer);
                        }
                        else
                        {
                            // Later frames fade the sound in at 0.5 per second and count down.
                            // With 0.02 s frames, 400 frames reach 0, the canal is set ready and
                            // the timer goes back to 8.
                            float volume = Mathf.Clamp01(soundCleanSource.volume + (Time.deltaTime * 0.5f));
                            soundCleanSource.volume = volume;
                            cleanTimer -= Time.deltaTime;
                            if (cleanTimer <= 0f)
                            {
                                cleanTimer = 8.0f;
                                currentCanal.SetReady();
                                GameManager.ShowInfoMessage(StringTable.GetString("Task.CleaningDone"), 10.0f);
                            }
                        }
                    }
                }
            }
            else
            {
                if (currentCanal != null && !currentCanal.readyFlag)
                {
                    GameManager.ShowInfoMessage(StringTable.GetString(string.Empty), 0f);
                }

                // Retraction runs in reverse order: the end piece first, and the first stage only
                // once the end piece is fully in.
                tube2Interpolator = Mathf.Clamp01(tube2Interpolator + (tubeDirection * Time.deltaTime * 0.5f));
                if (tube2Interpolator == 0f)
                {
                    tube1Interpolator = Mathf.Clamp01(tube1Interpolator + (tubeDirection * Time.deltaTime * 0.5f));
                }

                if (soundCleanSource.isPlaying)
                {
                    // The clean sound fades out at 0.5 per second and stops on reaching 0.
                    float volume = Mathf.Clamp01(soundCleanSource.volume - (Time.deltaTime * 0.5f));
                    soundCleanSource.volume = volume;
                    if (volume == 0f)
                    {
                        soundCleanSource.Stop();
                    }
                }
            }

            tube1Transform.localPosition = Vector3.Lerp(tube1InitialPosition, tube1TargetPosition, tube1Interpolator);
            tube2Transform.localPosition = Vector3.Lerp(tube2InitialPosition, tube2TargetPosition, tube2Interpolator);
        }
        
        // Checked every frame, even with no tube input, so the Tube bit clears and the turn/move
        // UI returns once both stages are fully in.
        if (tube1Interpolator == 0f && tube2Interpolator == 0f)
        {
            flusherFlags &= ~Flag.Tube;

            if (!uiTurnAndMove.activeSelf)
            {
                uiTurnAndMove.SetActive(true);
            }
        }

        // Back at rest: physics and the drive UI return, and any canal is reset and dropped.
        if (flusherFlags == Flag.None)
        {
            vehicle.SetKinematic(false);

            if (GameManager.IsCurrentVehicle(vehicle) && flags != flusherFlags)
            {
                ChangeCameraTarget(gameObject);
            }

            if (!vehicleUI.driveUI.activeSelf)
            {
                vehicleUI.driveUI.SetActive(true);
            }

            if (currentCanal != null)
            {
                currentCanal.Reset();
                currentCanal = null;
            }
        }
        else
        {
            // Some part is away from rest: the vehicle is made kinematic, the camera moves to
            // CameraTarget on the change frame, and the drive UI is hidden.
            vehicle.SetKinematic(true);

            if (GameManager.IsCurrentVehicle(vehicle) && flags != flusherFlags)
            {
                ChangeCameraTarget(cameraTarget);
            }

            if (vehicleUI.driveUI.activeSelf)
            {
                vehicleUI.driveUI.SetActive(false);
            }
        }

        // Engine load is 1000 while working and 0 at rest.
        vehicle.loadRpm = flusherFlags == Flag.None ? 0f : 1000f;

        // Audio
        if (soundTubeSource != null)
        {
            // The tube sound loops only while tube input is held and the tube is away from rest.
            if (tubeDirection == 0f || (flusherFlags & Flag.Tube) != Flag.Tube)
            {
                if (soundTubeSource.isPlaying)
                {
                    soundTubeSource.Stop();
                }
            }
            else if (!soundTubeSource.isPlaying)
            {
                soundTubeSource.Play();
            }
        }
        if (soundFlusherSource != null)
        {
            // The flusher sound follows turning or moving being mid-travel this frame.
            if (moveSoundVolume + turnSoundVolume == 0f)
            {
                if (soundFlusherSource.isPlaying)
                {
                    soundFlusherSource.Stop();
                }
            }
            else if (!soundFlusherSource.isPlaying)
            {
                soundFlusherSource.Play();
            }
        }
    }

    /// <summary>
    /// Syncs all UI to the current state and sets the camera target directly, without the
    /// flag-change check Update uses.
    /// </summary>
    void OnVehicleEnable()
    {
        enabled = true;

        cleanTimer = 8.0f;

        if (vehicle.absoluteVelocity != 0f)
        {
            if (vehicleUI.workUI.activeSelf)
            {
                vehicleUI.workUI.SetActive(false);
            }
        }
        else if (!vehicleUI.workUI.activeSelf)
        {
            vehicleUI.workUI.SetActive(true);
        }

        if ((flusherFlags & Flag.Tube) != Flag.Tube)
        {
            if (!uiTurnAndMove.activeSelf)
            {
                uiTurnAndMove.SetActive(true);
            }
        }
        else if (uiTurnAndMove.activeSelf)
        {
            uiTurnAndMove.SetActive(false);
        }

        // The tube UI is shown on every enable.
        if (!uiTube.activeSelf)
        {
            uiTube.SetActive(true);
        }

        if (flusherFlags == Flag.None)
        {
            vehicle.SetKinematic(false);

            ChangeCameraTarget(gameObject);

            if (!vehicleUI.driveUI.activeSelf)
            {
                vehicleUI.driveUI.SetActive(true);
            }

            if (currentCanal != null)
            {
                currentCanal.Reset();
                currentCanal = null;
            }
        }
        else
        {
            vehicle.SetKinematic(true);

            ChangeCameraTarget(cameraTarget);

            if (vehicleUI.driveUI.activeSelf)
            {
                vehicleUI.driveUI.SetActive(false);
            }
        }
    }

    void OnVehicleDisable()
    {
        enabled = false;

        if (vehicleUI.workUI.activeSelf)
        {
            vehicleUI.workUI.SetActive(false);
        }

        if (soundTubeSource != null && soundTubeSource.isPlaying)
        {
            soundTubeSource.Stop();
        }

        if (soundFlusherSource.isPlaying)
        {
            soundFlusherSource.Stop();
        }

        if (soundCleanSource.isPlaying)
        {
            soundCleanSource.Stop();
        }
    }

    void OnActionFlusherMove(float value)
    {
        moveDirection = value;
    }

    void OnActionFlusherTurn(float value)
    {
        turnDirection = value;
    }

    /// <summary>
    /// The sign is inverted: negative input extends and positive retracts.
    /// </summary>
    void OnActionFlusherTube(float value)
    {
        tubeDirection = -value;
    }

    /// <summary>
    /// Sets the canal without marking it entered, so the first stage stays capped at 0.8 unless
    /// that canal's enterFlag is already true.
    /// </summary>
    public void SetCanal(Canal canal)
    {
        currentCanal = canal;
    }

    /// <summary>
    /// Switching canals resets the previous one first; the new one is marked entered, which lifts
    /// the 0.8 cap.
    /// </summary>
    public void EnterCanal(Canal canal)
    {
        if (currentCanal != null && currentCanal != canal)
        {
            currentCanal.Reset();
        }

        canal.enterFlag = true;
        currentCanal = canal;
    }

    /// <summary>
    /// The exited canal is always reset; the current canal is cleared only if it is the one exited,
    /// so leaving an older canal keeps the newer one.
    /// </summary>
    public void ExitCanal(Canal canal)
    {
        canal.Reset();
        if (canal == currentCanal)
        {
            currentCanal = null;
        }
    }

    /// <summary>
    /// Restores every part to rest and zeroes all inputs. flusherFlags is left as it is and clears
    /// on the next Update, as each check finds its part back at 0.
    /// </summary>
    public override void Reset()
    {
        cleanTimer = 8.0f;

        moveDirection = 0f;
        moveInterpolator = 0f;
        turnDirection = 0f;
        turnInterpolator = 0f;
        tubeDirection = 0f;
        tube1Interpolator = 0f;
        tube2Interpolator = 0f;

        turnTransform.localRotation = turnInitialRotation;
        moveTransform.localPosition = moveInitialPosition;
        tube1Transform.localPosition = tube1InitialPosition;
        tube2Transform.localPosition = tube2InitialPosition;

        uiTurnAndMove.SetActive(true);
        uiTube.SetActive(true);
        if (currentCanal != null)
        {
            currentCanal.Reset();
            currentCanal = null;
        }

        if (soundFlusherSource.isPlaying)
        {
            soundFlusherSource.Stop();
        }

        if (soundCleanSource.isPlaying)
        {
            soundCleanSource.Stop();
        }

        base.Reset();
    }
}
