// The example's scene builder: Mission6.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static Mission BuildMission6()
    {
        return null;
    }
}
