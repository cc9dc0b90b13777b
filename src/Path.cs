using UnityEngine;

/// <summary>
/// A path of the scene; traffic lights set stopFlag while the path must stop.
/// </summary>
public class Path : MonoBehaviour
{
    public bool stopFlag = false;
}
