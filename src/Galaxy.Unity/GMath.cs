using UnityEngine;

public static class GMath
{
    // Cubic Hermite curve from p0 (tangent m0) to p1 (tangent m1), at t in [0,1].
    public static Vector3 HermiteInterpolation(Vector3 p0, Vector3 m0, Vector3 p1, Vector3 m1, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        float h00 = 2f * t3 - 3f * t2 + 1f;
        float h10 = t3 - 2f * t2 + t;
        float h01 = -2f * t3 + 3f * t2;
        float h11 = t3 - t2;
        return h00 * p0 + h10 * m0 + h01 * p1 + h11 * m1;
    }

    // The derivative of that curve at t.
    public static Vector3 HermiteInterpolationTangent(Vector3 p0, Vector3 m0, Vector3 p1, Vector3 m1, float t)
    {
        float t2 = t * t;
        float d00 = 6f * t2 - 6f * t;
        float d10 = 3f * t2 - 4f * t + 1f;
        float d01 = -6f * t2 + 6f * t;
        float d11 = 3f * t2 - 2f * t;
        return d00 * p0 + d10 * m0 + d01 * p1 + d11 * m1;
    }

    // Sorts in ascending order, in place.
    public static void BubbleSort(float[] values)
    {
        for (int i = 0; i < values.Length - 1; ++i)
        {
            for (int j = 0; j < values.Length - 1 - i; ++j)
            {
                if (values[j] > values[j + 1])
                {
                    float tmp = values[j];
                    values[j] = values[j + 1];
                    values[j + 1] = tmp;
                }
            }
        }
    }

    public static bool FloatEqual(float a, float b, float epsilon)
    {
        return Mathf.Abs(a - b) <= epsilon;
    }

    // Linear interpolation, t not clamped.
    public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return from + (to - from) * t;
    }

    // The angle brought into [0, 360).
    public static float NormalizedDegree(float degree)
    {
        degree = degree % 360f;
        if (degree < 0f)
        {
            degree += 360f;
        }
        return degree;
    }

    public static float RndValue(float min, float max)
    {
        return Random.Range(min, max);
    }
}
