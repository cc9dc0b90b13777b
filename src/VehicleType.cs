/*
 * Lists the vehicle kinds; None is the first value, 0.
 */
using UnityEngine;

public enum VehicleType
{
    None,
    Flatbed,
    Forklift,
    Platform,
    Flusher,
    Garbage,
    RoadCleaner,
};
