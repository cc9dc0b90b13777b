using UnityEngine;

/// <summary>
/// Item of a vehicle in the vehicle window; a click changes to the vehicle once it is unlocked.
/// </summary>
public class VehicleItem : MonoBehaviour
{
    public VehicleType vehicleType;

    void OnClick()
    {
        if (GameManager.VehicleUnlocked(vehicleType))
        {
            GameManager.ChangeVehicle(vehicleType);
        }
    }
}
