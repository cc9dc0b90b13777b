using UnityEngine;

/// <summary>
/// Road cleaner: clean mode runs its two brushes, whose world positions are the cleaning targets.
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
}
