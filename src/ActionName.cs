/// <summary>
/// Lists action handler names as strings, one per action; two of them, OnActionForkliftMove and
/// OnActionForkliftSnap, match methods on the forklift.
/// </summary>
class ActionName
{	
	 public static readonly string[] NameArray = 
	 {
		 "OnActionDrive",
		 "OnActionSteer",
		 "OnActionBrake",
		 "OnActionForkliftMove",
         "OnActionForkliftSnap",
		 "OnActionFlatbed",
		 "OnActionPlatformOutRig",
		 "OnActionPlatformTurn",
		 "OnActionPlatformMove",
		 "OnActionPlatformPiston",
		 "OnActionFlusherTurn",
		 "OnActionFlusherMove",
		 "OnActionFlusherTube",	
		 "OnGarbageLeft",
		 "OnGarbageRight",	
		 "OnRoadCleaner"
	};
}
