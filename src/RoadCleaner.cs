using UnityEngine;

/// <summary>
/// Road cleaner: clean mode runs its two brushes, whose world positions are the cleaning targets.
/// OnRoadCleaner switches clean mode on and off; Reset ends it.
/// </summary>
public class RoadCleaner : GameVehicle
{
	[System.NonSerialized] public bool cleanMode;

	public Transform brushLeft;
	public Transform brushRight;

	public Vector3 TargetPositionLeft
	{
		get { return brushLeft.position; }
	}

	public Vector3 TargetPositionRight
	{
		get { return brushRight.position; }
	}

	void Start()
	{
		vehicleType = VehicleType.RoadCleaner;
	}

	void OnRoadCleaner()
	{
		cleanMode = !cleanMode;
	}

	public override void Reset()
	{
		cleanMode = false;

		base.Reset();
	}
}
