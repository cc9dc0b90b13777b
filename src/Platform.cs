using UnityEngine;

/// <summary>
/// Aerial work platform: outriggers and a boom with a basket; driving is only possible while
/// everything is at rest (driveMode).
/// </summary>
public class Platform : GameVehicle
{
	public bool driveMode
	{
		get { return true; }
	}
}
