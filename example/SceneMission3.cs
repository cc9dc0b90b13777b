// The example's scene builder: Mission3.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission3()
    {
        return null;
    }
}
