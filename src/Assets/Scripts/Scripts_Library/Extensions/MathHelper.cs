using UnityEngine;

/// <summary> Math helpers of projectiles and FX. </summary>
public static class MathHelper
{
    /// <summary> Point at t (0..1) on the quadratic Bezier curve from p0 to p2 pulled by p1. </summary>
    public static Vector3 MTH_QuadracticBezierCurve_PosGet(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        float u = 1f - t;
        return (u * u) * p0 + (2f * u * t) * p1 + (t * t) * p2;
    }

    /// <summary> vec turned by angle degrees around the world Y axis (as Quaternion.Euler(0, angle, 0) * vec). </summary>
    public static Vector3 VecRotateAroundWorldYAxis(Vector3 vec, float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        float cos = Mathf.Cos(rad);
        float sin = Mathf.Sin(rad);
        return new Vector3(vec.x * cos + vec.z * sin, vec.y, -vec.x * sin + vec.z * cos);
    }
}
