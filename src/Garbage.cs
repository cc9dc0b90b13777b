/*
 * Drives a garbage truck's two lifting arms, left at index 0 and right at index 1, each with its
 * own slots in the state arrays. SetGarbageContainer hooks a container onto a free arm while the
 * truck is stopped, which locks driving. The left and right handlers then start that arm's cycle,
 * which Update advances only at zero speed: tilt up, hold three seconds and empty the container,
 * then tilt back and mark it ready. UnsetGarbageContainer releases a container and restores its
 * pose and collisions. Driving unlocks once both arms are empty and idle.
 */
using UnityEngine;

[RequireComponent(typeof(Vehicle), typeof(VehicleUI))]
public class Garbage : GameVehicle
{
    [Range(0f, 1f)]
    public float soundGarbageVolume = 0.3f;
    [Range(-3f, 3f)]
    public float soundGarbagePitch = 1.0f;
    [Range(0f, 1f)]
    public float soundTiltVolume = 0.1f;
    [Range(-3f, 3f)]
    public float soundTiltPitch = 1.5f;

    Vehicle vehicle;
    VehicleUI vehicleUI;
    /// <summary>
    /// Per-arm buttons are hidden when a cycle starts and shown when it ends; Reset shows both.
    /// </summary>
    public GameObject uiLeftButton;
    public GameObject uiRightButton;
    public AudioClip soundGarbageClip;
    public AudioClip soundTiltClip;
    Collider[] garbageColliders;

    /// <summary>
    /// Two sources per sound, so both arms can play at once.
    /// </summary>
    AudioSource[] soundGarbageSource = new AudioSource[2];
    AudioSource[] soundTiltSource = new AudioSource[2];

    /// <summary>
    /// Per-arm cycle state: mode 0 is idle, 1 tilting up, 2 holding and 3 tilting back. The
    /// interpolator runs from 0 to 1 along the tilt, direction is its sign of change and the timer
    /// counts down the hold.
    /// </summary>
    int[] garbageMode = new int[2];
    float[] garbageInterpolator = new float[2];
    float[] garbageDirection = new float[2];
    float[] garbageTimer = new float[2];

    Transform[] garbageMountTransform = new Transform[2];  // transform for mount inside mount platform

    Transform[] turnTransform = new Transform[2];
    Quaternion[] turnInitialRotation = new Quaternion[] {
        Quaternion.identity,
        Quaternion.identity
    };
    Quaternion[] turnTargetRotation = new Quaternion[] {
        Quaternion.identity,
        Quaternion.identity
    };
    Transform[] mountTransform = new Transform[2];  // transform for mount platform
    Vector3[] mountInitialPosition = new Vector3[] {
        Vector3.zero,
        Vector3.zero
    };
    Vector3[] mountTargetPosition = new Vector3[] {
        Vector3.zero,
        Vector3.zero
    };
    /// <summary>
    /// The container held by each arm, with the parent and local pose it had before attaching;
    /// these are used to put it back on detach.
    /// </summary>
    GarbageContainer[] garbageContainers = new GarbageContainer[2];
    Transform[] garbageContainerParents = new Transform[2];
    Quaternion[] garbageContainerRotations = new Quaternion[] {
        Quaternion.identity,
        Quaternion.identity
    };
    Vector3[] garbageContainerPositions = new Vector3[] {
        Vector3.zero,
        Vector3.zero
    };

	void Start()
	{
        vehicleType = VehicleType.Garbage;
        Transform transform = gameObject.transform;
        
		vehicle = gameObject.GetComponent<Vehicle>();
		vehicleUI = gameObject.GetComponent<VehicleUI>();
        garbageColliders = transform.GetComponentsInChildren<Collider>();

        turnTransform[0] = transform.FindChild("Turn.L");
        turnInitialRotation[0] = turnTransform[0].localRotation;
        // The target is the starting pose turned 150 degrees about the parent's X axis, because
        // the axis rotation is applied on the left of a local rotation.
        turnTargetRotation[0] = Quaternion.AngleAxis(150.0f, Vector3.right) * turnInitialRotation[0];

        mountTransform[0] = transform.FindChild("Turn.L/Mount.L");
        mountInitialPosition[0] = mountTransform[0].localPosition;
        // The platform is pulled back 0.2 along its parent's Z; an attached container starts here
        // and slides to the initial position as the arm rises.
        mountTargetPosition[0] = mountInitialPosition[0] + new Vector3(0.0f, 0.0f, -0.2f);

        garbageMountTransform[0] = transform.FindChild("Turn.L/Mount.L/Mount");

        turnTransform[1] = transform.FindChild("Turn.R");
        turnInitialRotation[1] = turnTransform[1].localRotation;
        turnTargetRotation[1] = Quaternion.AngleAxis(150.0f, Vector3.right) * turnInitialRotation[1];

        mountTransform[1] = transform.FindChild("Turn.R/Mount.R");
        mountInitialPosition[1] = mountTransform[1].localPosition;
        mountTargetPosition[1] = mountInitialPosition[1] + new Vector3(0.0f, 0.0f, -0.2f);

        garbageMountTransform[1] = transform.FindChild("Turn.R/Mount.R/Mount");

        // Priority 0 is Unity's highest; the garbage clip does not loop.
        if (soundGarbageClip != null) {
            soundGarbageSource[0] = gameObject.AddComponent<AudioSource>();
            soundGarbageSource[0].clip = soundGarbageClip;
            soundGarbageSource[0].volume = soundGarbageVolume;
            soundGarbageSource[0].pitch = soundGarbagePitch;
            soundGarbageSource[0].priority = 0;
            soundGarbageSource[0].loop = false;
            soundGarbageSource[0].playOnAwake = false;

            soundGarbageSource[1] = gameObject.AddComponent<AudioSource>();
            soundGarbageSource[1].clip = soundGarbageClip;
            soundGarbageSource[1].volume = soundGarbageVolume;
            soundGarbageSource[1].pitch = soundGarbagePitch;
            soundGarbageSource[1].priority = 0;
            soundGarbageSource[1].loop = false;
            soundGarbageSource[1].playOnAwake = false;
        }

        // The tilt sound loops while an arm moves and is stopped at each end of travel.
        if (soundTiltClip != null) {
            soundTiltSource[0] = gameObject.AddComponent<AudioSource>();
            soundTiltSource[0].clip = soundTiltClip;
            soundTiltSource[0].volume = soundTiltVolume;
            soundTiltSource[0].pitch = soundTiltPitch;
            soundTiltSource[0].priority = 0;
            soundTiltSource[0].loop = true;
            soundTiltSource[0].playOnAwake = false;

            soundTiltSource[1] = gameObject.AddComponent<AudioSource>();
            soundTiltSource[1].clip = soundTiltClip;
            soundTiltSource[1].volume = soundTiltVolume;
            soundTiltSource[1].pitch = soundTiltPitch;
            soundTiltSource[1].priority = 0;
            soundTiltSource[1].loop = true;
            soundTiltSource[1].playOnAwake = false;
        }
	}

	void Update()
	{
		// Exact zero speed is required; while the truck moves, no arm advances and the work panel
		// is hidden.
		if (vehicle.absoluteVelocity == 0.0f) {

			// Engine load is 1000 while either arm is busy and 0 otherwise.
			vehicle.loadRpm = (garbageMode[0] == 0 && garbageMode[1] == 0) ? 0 : 1000;

			if (vehicleUI.workUI.activeSelf == false) {
				vehicleUI.workUI.SetActive(true);
			}
            
            for (int index = 0; index < 2; index++) {

                if (garbageMode[index] == 1) {
                    
                    // At 0.3 per second, travel from one end to the other takes about 3.3 seconds.
                    garbageInterpolator[index] = Mathf.Clamp01(garbageInterpolator[index] + garbageDirection[index] * Time.deltaTime * 0.3f);
                    turnTransform[index].localRotation = Quaternion.Lerp(turnInitialRotation[index], turnTargetRotation[index], garbageInterpolator[index]);
                    if (garbageContainers[index] != null) {
                        // Lerps from target to initial, so the platform slides forward as the arm
                        // lifts.
                        mountTransform[index].localPosition = Vector3.Lerp(mountTargetPosition[index], mountInitialPosition[index], garbageInterpolator[index]);
                    }
                    // Clamp01 lands exactly on 1, so this equality test is reached.
                    if (garbageInterpolator[index] == 1.0f) {
                        garbageMode[index] = 2;
                        garbageTimer[index] = 3.0f;
                        // The tilt sound stops while the arm holds at the top and restarts for the
                        // descent.
                        if (soundTiltSource[index].isPlaying) {
                            soundTiltSource[index].Stop();
                        }
                    }
			    } else if (garbageMode[index] == 2) {

				    // Example: a timer of 3.0 at 60 frames per second reaches zero after about 180
				    // frames, and then the arm reverses.
				    garbageTimer[index] -= Time.deltaTime;
				    if (garbageTimer[index] <= 0.0f) {
                        garbageTimer[index] = 0.0f;
					    garbageMode[index] = 3;
					    garbageDirection[index] = -1.0f;
                        if (soundTiltSource[index].isPlaying == false) {
                            soundTiltSource[index].Play();
                        }
                        if (garbageContainers[index] != null) {
                            // The container is emptied at the top, before the arm comes down.
                            garbageContainers[index].SetEmpty();
                        }
				    }

			    } else if (garbageMode[index] == 3) {

				    garbageInterpolator[index] = Mathf.Clamp01(garbageInterpolator[index] + garbageDirection[index] * Time.deltaTime * 0.3f);
                    turnTransform[index].localRotation = Quaternion.Lerp(turnInitialRotation[index], turnTargetRotation[index], garbageInterpolator[index]);
				    if (garbageContainers[index] != null) {
                        mountTransform[index].localPosition = Vector3.Lerp(mountTargetPosition[index], mountInitialPosition[index], garbageInterpolator[index]);
                    }
				    // Clamp01 again makes an exact 0 reachable.
				    if (garbageInterpolator[index] == 0.0f) {
					    garbageMode[index] = 0;
					    if (garbageContainers[index] != null) {
		                    // With a container, the arm hands it back as ready; without one, the
		                    // platform is reset.
		                    garbageContainers[index].SetReady();
					    } else {
		                    mountTransform[index].localPosition = mountInitialPosition[index];
                        }
                        if (index == 0) {
    	                    uiLeftButton.SetActive(true);
                        } else {
    	                    uiRightButton.SetActive(true);
                        }
                        if (soundTiltSource[index].isPlaying) {
                            soundTiltSource[index].Stop();
                        }
                        // Driving unlocks only when no container is on either arm and both arms
                        // are idle, since containers stay attached after emptying until
                        // UnsetGarbageContainer.
                        if (garbageContainers[0] == null && garbageContainers[1] == null && garbageMode[0] == 0 && garbageMode[1] == 0) {
                            vehicle.driveLocked = false;
                            if (vehicleUI.driveUI.activeSelf == false) {
                                vehicleUI.driveUI.SetActive(true);
                            }
		                    // Undoes the HideVehicleButton called when a cycle starts.
		                    GameManager.ShowVehicleButton();
                        }
				    }
			    }
            }
        } else {
		    if (vehicleUI.workUI.activeSelf) {
				vehicleUI.workUI.SetActive(false);
			}
        }
	}

    /// <summary>
    /// Re-enables Update and sets the work panel to match whether the truck is stopped.
    /// </summary>
    void OnVehicleEnable()
    {
        enabled = true;

        if (vehicle.absoluteVelocity == 0.0f) {
		    if (vehicleUI.workUI.activeSelf == false) {
				vehicleUI.workUI.SetActive(true);
			}
        } else {
		    if (vehicleUI.workUI.activeSelf) {
				vehicleUI.workUI.SetActive(false);
			}
        }
    }

    /// <summary>
    /// Stops Update, which freezes any arm mid-cycle, and hides the work panel.
    /// </summary>
    void OnVehicleDisable()
    {
        enabled = false;

        if (vehicleUI.workUI.activeSelf) {
		    vehicleUI.workUI.SetActive(false);
        }
    }

    void OnGarbageLeft()
    {
        // The drive lock and button hiding happen whenever the truck is stopped, even if this arm
        // is already busy; the cycle only starts from idle.
        if (vehicle.absoluteVelocity == 0.0f) {
            vehicle.driveLocked = true;
            if (vehicleUI.driveUI.activeSelf) {
                vehicleUI.driveUI.SetActive(false);
            }
            if (uiLeftButton.activeSelf) {
    	        uiLeftButton.SetActive(false);
            }
            if (garbageMode[0] == 0) {
                garbageMode[0] = 1;
                garbageDirection[0] = 1.0f;
                // The garbage sound plays only when a container is on this arm; the tilt sound
                // plays regardless.
                if (garbageContainers[0] != null && soundGarbageSource[0].isPlaying == false) {
                    soundGarbageSource[0].Play();
                }
                if (soundTiltSource[0].isPlaying == false) {
                    soundTiltSource[0].Play();
                }
    	        GameManager.HideVehicleButton();
            }
        }
    }

    void OnGarbageRight()
    {
        // Mirrors OnGarbageLeft for the right arm at index 1.
        if (vehicle.absoluteVelocity == 0.0f) {
            vehicle.driveLocked = true;
            if (vehicleUI.driveUI.activeSelf) {
                vehicleUI.driveUI.SetActive(false);
            }
            if (uiRightButton.activeSelf) {
    	        uiRightButton.SetActive(false);
            }
            if (garbageMode[1] == 0) {
                garbageMode[1] = 1;
                garbageDirection[1] = 1.0f;
                if (garbageContainers[1] != null && soundGarbageSource[1].isPlaying == false) {
                    soundGarbageSource[1].Play();
                }
                if (soundTiltSource[1].isPlaying == false) {
                    soundTiltSource[1].Play();
                }
    	        GameManager.HideVehicleButton();
            }
        }
    }

    public bool UnsetGarbageContainer(GarbageContainer container)
    {
        // If the container were in both slots, the right one wins. A null argument matches an
        // empty slot, which runs the detach bookkeeping and returns false.
        int index = -1;
        if (garbageContainers[0] == container) {
            index = 0;
        }
        if (garbageContainers[1] == container) {
            index = 1;
        }
        if (index != -1) {
            return DetachGarbageContainer(index);
        }
        return false;
    }

    public bool SetGarbageContainer(GarbageContainer container)
    {
        // Refused while the truck is moving.
        if (vehicle.absoluteVelocity == 0.0f) {

            int index = -1;
            if (garbageContainers[0] == null && garbageContainers[1] == null) {
                // Random.Range on ints excludes 10, so 6 to 9 pick left (40%) and 0 to 5 pick
                // right (60%).
                index = (Random.Range(0, 10) > 5) ? 0 : 1;
            } else {
                // With one slot taken, the free slot is chosen unless the container already sits
                // on the other arm; in that case index stays -1 and the call returns false.
                if (garbageContainers[0] == null && garbageContainers[1] != container) {
                    index = 0;
                }
                if (garbageContainers[1] == null && garbageContainers[0] != container) {
                    index = 1;
                }
            }
            // Attaching can still fail if the chosen arm is mid-cycle.
            if (index != -1 && AttachGarbageContainer(index, container)) {
                return true;
            }
        }
        return false;
    }
    
    bool AttachGarbageContainer(int index, GarbageContainer container)
    {
        if (garbageMode[index] == 0) {  // not working
            Transform containerTransform = container.transform;
            Collider containerCollider = containerTransform.collider;
            
            // Both bodies become kinematic while a container is mounted; the truck returns to
            // non-kinematic only after both slots are empty.
            container.rigidbody.isKinematic = true;

            vehicle.SetKinematic(true);
            
            garbageContainers[index] = container;
            // Saved so DetachGarbageContainer can restore the same local pose under the same
            // parent.
            garbageContainerParents[index] = containerTransform.parent;
            garbageContainerRotations[index] = containerTransform.localRotation;
            garbageContainerPositions[index] = containerTransform.localPosition;
            
            // ignore collisions with others
            foreach (Collider otherCollider in garbageColliders) {
			    // Only the container's own collider is paired with every collider found on the
			    // truck at Start.
			    if (otherCollider != containerCollider) {
                    Physics.IgnoreCollision(otherCollider, containerCollider, true);
                }
            }

            containerTransform.parent = garbageMountTransform[index];
            containerTransform.localPosition = Vector3.zero;
            containerTransform.localRotation = Quaternion.identity;
            // The platform starts pulled back, which matches interpolator 0 in Update.
            mountTransform[index].localPosition = mountTargetPosition[index];

			vehicle.driveLocked = true;
            if (vehicleUI.driveUI.activeSelf) {
                vehicleUI.driveUI.SetActive(false);
            }

            return true;
        }
        return false;
    }

    bool DetachGarbageContainer(int index)
    {
        bool result = false;
        if (garbageContainers[index] != null) {
            Transform containerTransform = garbageContainers[index].transform;
            Collider containerCollider = containerTransform.collider;
            
            // Restoring local values puts the container back where it was only relative to its old
            // parent.
            containerTransform.parent = garbageContainerParents[index];
            containerTransform.localRotation = garbageContainerRotations[index];
            containerTransform.localPosition = garbageContainerPositions[index];
            
            // restore collisions with others
            foreach (Collider otherCollider in garbageColliders) {
			    if (otherCollider != containerCollider) {
                    Physics.IgnoreCollision(otherCollider, containerCollider, false);
                }
            }

            // Non-kinematic again, so the container returns to physics.
            garbageContainers[index].rigidbody.isKinematic = false;
            result = true;
        }
        // The slot is cleared and the platform reset even when the slot was already empty.
        garbageContainers[index] = null;
        garbageContainerParents[index] = null;
        mountTransform[index].localPosition = mountInitialPosition[index];

        if (garbageContainers[0] == null && garbageContainers[1] == null) {
            vehicle.SetKinematic(false);
            // Driving stays locked while either arm is still running its cycle.
            if (garbageMode[0] == 0 && garbageMode[1] == 0) {
                vehicle.driveLocked = false;
                if (vehicleUI.driveUI.activeSelf == false) {
                    vehicleUI.driveUI.SetActive(true);
                }
            }
        }

        // True only when a container was actually detached.
        return result;
    }

	public override void Reset()
	{
		// Modes are zeroed before each detach, so by the right arm's detach both arms are idle and
		// driving can unlock.
		for (int index = 0; index < 2; index++) {
	        garbageMode[index] = 0;
	        garbageInterpolator[index] = 0.0f;
	        garbageDirection[index] = 0.0f;
	        garbageTimer[index] = 0.0f;

	        turnTransform[index].localRotation = turnInitialRotation[index];
            mountTransform[index].localPosition = mountInitialPosition[index];

            DetachGarbageContainer(index);
		}
        uiLeftButton.SetActive(true);
        uiRightButton.SetActive(true);

        base.Reset();
	}
}
