/*
 * Evaluates quadratic and cubic Bezier curves and their first derivatives, and estimates cubic arc
 * length by summing straight chords. BezierCurve holds four local-space control points, passes
 * them to the cubic functions and converts each result into world space through its transform.
 */
using UnityEngine;

public static class Bezier
{
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        // Clamping keeps t on the curve, so t = 1.3 returns p2 exactly.
        t = Mathf.Clamp01(t);

        float oneMinusT = 1.0f - t;

        return oneMinusT * oneMinusT * p0 + 2.0f * oneMinusT * t * p1 + t * t * p2;
    }

    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        return 2.0f * (1.0f - t) * (p1 - p0) + 2.0f * t * (p2 - p1);
    }

    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);

        float oneMinusT = 1.0f - t;

        return oneMinusT * oneMinusT * oneMinusT * p0 +
               3.0f * oneMinusT * oneMinusT * t * p1 +
               3.0f * oneMinusT * t * t * p2 +
               t * t * t * p3;
    }

    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);

        float oneMinusT = 1.0f - t;

        // The middle term is 6(1-t)t(p2-p1). At t = 0 only 3(p1-p0) remains, so the start tangent
        // points from p0 toward p1.
        return 3.0f * oneMinusT * oneMinusT * (p1 - p0) +
               2.0f * 3.0f * oneMinusT * t * (p2 - p1) +
               3.0f * t * t * (p3 - p2);
    }

    /// <summary>
    /// Approximates the length with 100 straight segments ending at t = 0.01, 0.02 and so on up to
    /// 1, so tight bends come out slightly short. The default points spaced one apart on x give
    /// exactly 3.
    /// </summary>
    public static float GetArcLength(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float length = 0.0f;

        Vector3 prev = p0;

        int nSamples = 100;

        for (int i = 1; i <= nSamples; ++i)
        {
            Vector3 point = GetPoint(p0, p1, p2, p3, (float)i / nSamples);

            length += Vector3.Distance(point, prev);

            prev = point;
        }

        return length;
    }
}

public class BezierCurve : MonoBehaviour
{
    public Vector3[] points;

    public Vector3 GetPoint(float t)
    {
        return this.transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
    }

    public Vector3 GetVelocity(float t)
    {
        // Subtracting the transform position after TransformPoint removes translation, so the
        // derivative is only rotated and scaled, as a direction would be.
        return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
    }

    public Vector3 GetDirection(float t)
    {
        return GetVelocity(t).normalized;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor. It places the four
    /// points evenly along local x.
    /// </summary>
    public void Reset()
    {
        points = new Vector3[]
        {
            new Vector3(1.0f, 0.0f, 0.0f),
            new Vector3(2.0f, 0.0f, 0.0f),
            new Vector3(3.0f, 0.0f, 0.0f),
            new Vector3(4.0f, 0.0f, 0.0f)
        };
    }
}
