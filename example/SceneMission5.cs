// The example's scene builder: Mission5.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission5()
    {
        return null;
    }
}
