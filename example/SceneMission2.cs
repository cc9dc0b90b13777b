// The example's scene builder: Mission2.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission2()
    {
        return null;
    }
}
