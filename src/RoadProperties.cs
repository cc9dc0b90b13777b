/*
 * Holds per-surface constants: grip factors with tarmac at 1.0, and rolling friction coefficients
 * from lowest for concrete to highest for sand.
 */
using UnityEngine;

internal static class GripType
{
    public const float Tarmac = 1.0f;
    public const float Grass  = 0.5f;
    public const float Ice    = 0.2f;
}

internal static class RollingFrictionType
{
    public const float Concrete = 0.010f;
    public const float Tarmac	= 0.018f;
    public const float Stone	= 0.045f;
    public const float Snow		= 0.025f;
    public const float Grass	= 0.080f;
    public const float Sand		= 0.150f;
}
