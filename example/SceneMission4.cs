// The example's scene builder: Mission4.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission4()
    {
        return null;
    }
}
