/*
 * Base class for drivable vehicles. It keeps the vehicle's own camera target and an ordered list
 * of extra cameras. On OnChangeCamera it moves the GameManager camera from the vehicle target
 * through each listed camera and back again. Unlock marks the vehicle available and restyles its
 * menu item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameVehicle : StorableObject
{
    public VehicleType vehicleType;
    public GameObject vehicleItem;

    [NonSerialized]
    public bool unlocked;
    public List<GameObject> cameras;

    GameObject vehicleCameraTarget = null;

    /// <summary>
    /// A target that is one of the listed cameras changes nothing, so camera cycling still
    /// returns to the vehicle's own target.
    /// </summary>
    protected void ChangeCameraTarget(GameObject target)
    {
        bool found = false;
        foreach (GameObject cameraTarget in cameras) {  // retarget only main vehicle cameras
            if (cameraTarget == target) {
                found = true;
                break;
            }
        }
        if (!found) {
            GameManager.ChangeCameraTarget(target);
            vehicleCameraTarget = target;
        }
    }

    void OnChangeCamera()
    {
        GameObject target = GameManager.GetCameraTarget();
        
        if (target == vehicleCameraTarget) {

            // With no extra cameras, the view stays on the vehicle target.
            if (cameras.Count != 0) {
                GameManager.ChangeCameraTarget(cameras[0]);
            }

        } else {

            // Coming from the last camera, or from a target not in the list, the view falls back
            // to the vehicle target.
            for (int index = 0; index < cameras.Count; index++) {
                if (cameras[index] == target) {
                    if (index + 1 < cameras.Count) {
                        GameManager.ChangeCameraTarget(cameras[index + 1]);
                        return;
                    }
                    break;
                }
            }
            GameManager.ChangeCameraTarget(vehicleCameraTarget);
        }
    }

    public void Unlock()
    {
        unlocked = true;
        
        // Requires children named Lock and Frame, and Frame must carry a UISprite.
        Transform lockTransform = vehicleItem.transform.FindChild("Lock");
        lockTransform.gameObject.SetActive(false);
        
        Transform frameTransform = vehicleItem.transform.FindChild("Frame");
        UISprite frame = frameTransform.GetComponent<UISprite>();

        frame.color = new Color(235.0f/256.0f, 179.0f/256.0f, 0.0f);  // gold
    }
    
    public void SetDefaultCameraTarget()
    {
        // The target is stored before the call, so the cycle returns here even when this object is
        // itself in cameras and the call changes nothing.
        vehicleCameraTarget = gameObject;
        
        ChangeCameraTarget(vehicleCameraTarget);
    }
}
