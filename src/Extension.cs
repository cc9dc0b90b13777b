/*
 * Static math helpers for angles, rounding and rotating points, plus extension methods that read
 * heading and pitch from a Transform and axes from a Quaternion.
 */
using UnityEngine;

public static class Extension
{
    /// <summary>
    /// Rational approximation of arctangent in radians. It is odd, maps 0 to 0 and approaches plus
    /// or minus pi/2 for large inputs; for x = 1 it gives 2.1/2.719 ≈ 0.772 against the true 0.785.
    /// </summary>
    static public float PseudoAtan(float x)
    {
        float absX;

        absX = Mathf.Abs(x);
        return (x * (1.0f + 1.1f * absX) / (1.0f + 2.0f * ((1.6f * absX) + (1.1f * x * x)) / Mathf.PI));
    }

    static public float Sqr(float x)
    {
        return x * x;
    }

    /// <summary>
    /// Wraps an angle into -180..180 with both ends included: 190 gives -170 and 540 gives 180.
    /// </summary>
    public static float ClampAngle(float angle)
    {
        while (angle > 180.0f) angle -= 360.0f;
        while (angle < -180.0f) angle += 360.0f;
        return angle;
    }

    /// <summary>
    /// Example: value 3.14159 with precision 2 gives scale 100; 314.159 rounds to 314, so the
    /// result is 3.14. A precision of 0 or less rounds to a whole number.
    /// </summary>
    public static float Round(float value, int precision)
    {
        int scale = 1;
        for (int i = 1; i <= precision; i++)
        {
            scale *= 10;
        }
        return Mathf.Round(value * scale) / scale;
    }

    public static Vector3 RotateAroundRightAxis(Vector3 point, Vector3 pivot, float angle)
    {
        // Moves the point into pivot space, rotates it by angle degrees, then moves it back;
        // rotating (0,0,1) by 90 about up around the origin gives (1,0,0).
        Vector3 aroundPoint = (Quaternion.AngleAxis(angle, Vector3.right) * (point - pivot));
        return aroundPoint + pivot;
    }

    public static Vector3 RotateAroundUpAxis(Vector3 point, Vector3 pivot, float angle)
    {
        Vector3 aroundPoint = (Quaternion.AngleAxis(angle, Vector3.up) * (point - pivot));
        return aroundPoint + pivot;
    }

    public static Vector3 RotateAroundForwardAxis(Vector3 point, Vector3 pivot, float angle)
    {
        Vector3 aroundPoint = (Quaternion.AngleAxis(angle, Vector3.forward) * (point - pivot));
        return aroundPoint + pivot;
    }

    public static Vector3 RotateAroundAxis(Vector3 point, Vector3 pivot, Vector3 axis, float angle)
    {
        Vector3 aroundPoint = (Quaternion.AngleAxis(angle, axis) * (point - pivot));
        return aroundPoint + pivot;
    }
    
    /// <summary>
    /// Heading in degrees measured from +Z toward +X: a forward of (1,0,0) gives 90.
    /// </summary>
    public static float GetAzimuth(this Transform transform)
    {
        Vector3 direction = transform.forward;
        return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
    }

    public static float GetAltitude(this Transform transform)
    {
        // Uses the reversed forward, so a transform looking straight down gives +90.
        Vector3 direction = -transform.forward;
        return Mathf.Atan2(direction.y, Mathf.Sqrt(direction.x * direction.x + direction.z * direction.z)) * Mathf.Rad2Deg;
    }

    public static Vector3 GetForward(this Quaternion quaternion)
    {
        return quaternion * Vector3.forward;
    }

    public static Vector3 GetRight(this Quaternion quaternion)
    {
        return quaternion * Vector3.right;
    }

    public static Vector3 GetUp(this Quaternion quaternion)
    {
        return quaternion * Vector3.up;
    }
}
