/*
 * Lists the actions a vehicle can be given, from driving to each machine's work parts.
 */
using UnityEngine;

public enum ActionType
{
    Drive,
    Steer,
    Brake,
    ForkliftMove,
    ForkliftSnap,
    Flatbed,
    PlatformOutRig,
    PlatformTurn,
    PlatformMove,
    PlatformPiston,
    FlusherTurn,
    FlusherMove,
    FlusherTube,
    GarbageLeft,
    GarbageRight,
    RoadCleaner,
};
