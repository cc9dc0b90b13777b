/*
 * Evaluates tyre forces from load, slip and grip with the Pacejka magic-formula shape and fixed
 * coefficient tables for lateral, longitudinal and aligning force. The static constructor fills
 * the coefficient arrays first, because it then calls the force methods. For 20 loads from 0.5 to
 * 10.0, it finds the slip ratio and slip angle that give the largest force. GetIdealSlip
 * interpolates between those table entries for any load. Each force method returns 0 when its
 * scaling term Bdenom is 0, as it is with zero load or zero grip.
 */
using UnityEngine;

static class Pacejka
{
    static float[] lateralValues; // lateral factors
    static float[] longitudinalValues; // longitudinal factors
    static float[] aligningValues; // aligning factors
    static float[] idealSlipRatio; // calculated ideal slip percent
    static float[] idealSlipAngle; // calculated ideal slip angle

    static Pacejka()
    {
        lateralValues = new float[] { 1.5f, 0.0f, 1600.0f, 2600.0f, 8.7f, 0.014f, -0.24f, 1.0f, -0.03f, -0.0013f, -0.15f, -8.5f, -0.29f, 17.8f, -2.4f };
        longitudinalValues = new float[] { 1.5f, -10.0f, 1950.0f, 23.3f, 390.0f, 0.05f, 0.0f, 0.055f, -0.024f, 0.014f, 0.26f };
        aligningValues = new float[] { 2.2f, -3.9f, -3.9f, -1.26f, -8.2f, 0.025f, 0.0f, 0.044f, -0.58f, 0.18f, 0.043f, 0.048f, -0.0035f, -0.18f, 0.14f, -1.029f, 0.27f, -1.1f };

        // Both ideal-slip tables start as 20 zeros, and an entry stays 0 if no scanned slip gives
        // a positive force.
        idealSlipRatio = new float[0]; idealSlipAngle = new float[0];
        System.Array.Resize<float>(ref idealSlipRatio, 20); System.Array.Resize<float>(ref idealSlipAngle, 20);

        for (int i = 0; i < 20; i++) // calculate ideal slip at forces between 0.5 and 10.0 with a step of 0.5
        {
            // Index 0 stands for a load of 0.5 and index 19 for a load of 10.0.
            float load = (i + 1) * 0.5f;

            float longforce = 0.0f;
            // The scan is brute force: a slip is kept only if it beats the current maximum, so on
            // a tie the lower slip wins.
            for (float slip = -2.0f; slip < 2.0f; slip += 0.01f) // calculate ideal slip ratio
            {
                float l = CalculateLongitudinalForce(load, slip, 1.0f);
                if (l > longforce)
                {
                    idealSlipRatio[i] = slip;
                    longforce = l;
                }
            }

            float latforce = 0.0f;
            for (float slip = -20.0f; slip < 20.0f; slip += 0.1f) // calculate ideal slip angle
            {
                float l = CalculateLateralForce(load, slip, 1.0f, 0.0f, 0.0f);
                if (l > latforce)
                {
                    idealSlipAngle[i] = slip;
                    latforce = l;
                }
            }
        }
    }

    public static void GetIdealSlip(float load, out float slipRatio, out float slipAngle)
    {
        // A load outside the range 0.5 to 10.0 takes the nearest end entry, with no extrapolation.
        if (load < 0.5f)
        {
            slipRatio = idealSlipRatio[0];
            slipAngle = idealSlipAngle[0];
        }
        else if (load >= 10.0f)
        {
            slipRatio = idealSlipRatio[19];
            slipAngle = idealSlipAngle[19];
        }
        else
        {
            // Example: a load of 2.3 gives lowIndex 3 (load 2.0) and t 0.6, which blends 40% of
            // entry 3 with 60% of entry 4. The clamp to 18 keeps lowIndex + 1 inside the table.
            int lowIndex = Mathf.Clamp((int)(load * 2.0f) - 1, 0, 18);
            float t = (load - 0.5f * (lowIndex + 1)) * 2.0f;

            slipRatio = idealSlipRatio[lowIndex] * (1.0f - t) + idealSlipRatio[lowIndex + 1] * t;
            slipAngle = idealSlipAngle[lowIndex] * (1.0f - t) + idealSlipAngle[lowIndex + 1] * t;
        }
    }

    public static float CalculateLongitudinalForce(float load, float slipRatio, float grip)
    {
        float df2 = load * load;

        /* compute B */
        float Bdenom = (longitudinalValues[1] * df2 + longitudinalValues[2] * load) * grip;
        float Bexp = (longitudinalValues[3] * df2 + longitudinalValues[4] * load) * Mathf.Exp(-longitudinalValues[5] * load);
        // The early return comes before the division, so there is no divide by zero when load or
        // grip is 0.
        if (Bdenom == 0.0f) { return 0.0f; }
        float B = Bexp / (longitudinalValues[0] * Bdenom);

        /* compute S curvature shift */
        float S = (longitudinalValues[6] * df2 + longitudinalValues[7] * load + longitudinalValues[8]);

        /* compute longitudinal force */
        float t = slipRatio * 100.0f;
        // The slip ratio was multiplied by 100 just above, so a ratio of 0.05 enters the curve as
        // 5.
        float B_t = B * t;

        // Bdenom scales the result, B scales the input slip, and S bends the curve.
        return Bdenom * Mathf.Sin(longitudinalValues[0] * Extension.PseudoAtan(B_t - S * (B_t - Extension.PseudoAtan(B_t))));
    }

    public static float CalculateLateralForce(float load, float slipAngle, float grip, float inclination, float longitudinalAbsoluteVelocity)
    {
        float df2 = load * load;

        /* compute B */
        float Bdenom = (lateralValues[1] * df2 + lateralValues[2] * load) * grip;
        // Each unit of absolute inclination lowers Bexp by the factor lateralValues[5].
        float Bexp = lateralValues[3] * Mathf.Sin(2.0f * Extension.PseudoAtan(load / lateralValues[4])) * (1.0f - lateralValues[5] * Mathf.Abs(inclination));
        if (Bdenom == 0.0f) { return 0.0f; }
        float B = Bexp / (lateralValues[0] * Bdenom);

        /* compute S curvature shift */
        float S = (lateralValues[6] * load + lateralValues[7]);

        /* compute camber force shift */
        float Sv = -lateralValues[11] * load * Mathf.Abs(inclination * Mathf.Clamp(longitudinalAbsoluteVelocity * 100.0f, 0f, 1f)) + lateralValues[12] * load + lateralValues[13];

        // Unlike the slip ratio in the longitudinal force, the slip angle enters unscaled.
        float t = slipAngle;

        /* compute lateral force */
        float B_t = B * t;
        // Sv holds the camber term; its inclination part grows with velocity and reaches full
        // strength at 0.01, where the clamp saturates.
        return Bdenom * Mathf.Sin(lateralValues[0] * Extension.PseudoAtan(B_t - S * (B_t - Extension.PseudoAtan(B_t)))) + Sv;
    }

    public static float CalculateAligningForce(float load, float slipAngle, float grip, float inclination)
    {
        float df2 = load * load;

        /* compute B */
        float Bdenom = (aligningValues[1] * df2 + aligningValues[2] * load) * grip;
        float Bexp = (aligningValues[3] * df2 + aligningValues[4] * load) * (1.0f - aligningValues[6] * Mathf.Abs(inclination)) * Mathf.Exp(-aligningValues[5] * load);
        if (Bdenom == 0.0f) { return 0.0f; }
        float B = Bexp / (aligningValues[0] * Bdenom);

        /* compute S curvature shift */
        float S = (aligningValues[7] * df2 + aligningValues[8] * load + aligningValues[9]) * (1.0f - aligningValues[10] * Mathf.Abs(inclination));

        /* compute camber force shift */
        float Sv = (aligningValues[14] * df2 + aligningValues[15] * load) * inclination + aligningValues[16] * load + aligningValues[17];

        float t = slipAngle;

        /* compute self aligning force */
        float B_t = B * t;
        // Sv is added after the sine, so the force at zero slip equals Sv rather than 0.
        return Bdenom * Mathf.Sin(aligningValues[0] * Extension.PseudoAtan(B_t + S * (Extension.PseudoAtan(B_t) - B_t))) + Sv;
    }
}
