/*
 * Keeps tag strings as constants. Tag checks such as the forklift's cargo checks then compare
 * against a single spelling.
 */
using UnityEngine;

class Tags 
{
    public const string Camera        = "MainCamera";
    public const string UI            = "UI";
    public const string Cargo         = "Cargo";
    public const string Vehicle       = "Vehicle";
    public const string AIVehicle     = "AIVehicle";
    public const string Pick          = "Pick";
    public const string Canal         = "Canal";
    public const string VehicleCamera = "VehicleCamera";
    public const string Path          = "Path";
}
