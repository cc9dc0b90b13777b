/*
 * Holds references to two UI objects, driveUI and workUI, for a vehicle.
 */
using UnityEngine;

public	class    VehicleUI : MonoBehaviour
{
	public		GameObject		driveUI;
	public		GameObject		workUI;
}
