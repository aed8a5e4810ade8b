// Stand-in for the Unity engine's math types (Vector3, Quaternion, Mathf, Random, Color, Rect, Bounds):
// only the members the game calls. System.Numerics does the quaternion work.
using System;
using Num = System.Numerics;

namespace UnityEngine;

/// <summary>
/// As a record struct, == compares the floats exactly, unlike Unity's Vector3, whose == also counts
/// vectors closer than about 1e-5 as equal.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Min(Vector3 a, Vector3 b) => new(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    // A critically damped spring over one frame, solved exactly; the change is capped at maxSpeed x smoothTime.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed = float.PositiveInfinity)
    {
        // Unity's SmoothDamp also stops the result from passing the target; this one can
        // overshoot.
        float dt = Time.deltaTime, w = 2 / MathF.Max(0.0001f, smoothTime), e = MathF.Exp(-w * dt), cap = maxSpeed * smoothTime;
        Vector3 change = current - target;
        if (change.magnitude > cap) change = change.normalized * cap;
        Vector3 temp = (currentVelocity + change * w) * dt;
        currentVelocity = (currentVelocity - temp * w) * e;
        return current - change + (change + temp) * e;
    }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    Num.Quaternion q;
    Quaternion(Num.Quaternion q) { this.q = q; }
    public static Quaternion identity => new(Num.Quaternion.Identity);
    public static Quaternion Euler(float x, float y, float z) => new(Num.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
    public static Quaternion Inverse(Quaternion r) => new(Num.Quaternion.Inverse(r.q));
    public static Quaternion LookRotation(Vector3 forward)
    {
        Vector3 z = forward.normalized, x = Vector3.Cross(Vector3.up, z).normalized, y = Vector3.Cross(z, x);
        return new(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)));
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion r, Vector3 v)
    {
        var t = Num.Vector3.Transform(new Num.Vector3(v.x, v.y, v.z), r.q);
        return new(t.X, t.Y, t.Z);
    }
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Clamp(value, 0, 1);
    public static float Abs(float f) => Math.Abs(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
    {
        var v = new Vector3(currentVelocity, 0, 0);
        current = Vector3.SmoothDamp(new(current, 0, 0), new(target, 0, 0), ref v, smoothTime).x;
        currentVelocity = v.x;
        return current;
    }
}

public static class Random
{
    static readonly System.Random r = new();
    public static int Range(int min, int max) => r.Next(min, max);
    /// <summary>
    /// NextDouble is below 1, so this never returns max, unlike Unity's float Range, which includes
    /// max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
    public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt((float)r.NextDouble());
    public static Vector3 onUnitSphere
    {
        get
        {
            Vector3 v;
            do v = new(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f);
            return v.normalized;
        }
    }
}

public record struct Color(float r, float g, float b, float a = 1);

public record struct Rect(float x, float y, float width, float height)
{
    public bool Contains(Vector3 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
}

public record struct Bounds(Vector3 center, Vector3 size)
{
    public Vector3 min => center - size / 2;
    public Vector3 max => center + size / 2;
    public bool Intersects(Bounds b) => min.x <= b.max.x && b.min.x <= max.x && min.y <= b.max.y && b.min.y <= max.y && min.z <= b.max.z && b.min.z <= max.z;
}
