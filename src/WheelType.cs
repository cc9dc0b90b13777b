/*
 * Names the wheel positions along a vehicle: front, center and rear.
 */
using UnityEngine;

public enum WheelType
{
    Front,
    Center,
    Rear,
};
