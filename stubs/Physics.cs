// Stand-in for the Unity engine's physics: rigid bodies moved (not turned) in the fixed step and pushed out of the
// box colliders they enter (OnCollisionEnter on first touch), raycast and overlap box against box colliders' bounds
// on a layer mask, and wheel colliders that only hold their values. The host fills the layer names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force }

public class Rigidbody : Component
{
    public float mass = 1;
    public bool useGravity = true;
    public Vector3 velocity, angularVelocity;
    internal Vector3 force;
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => this.force += force;
    /// <summary>
    /// The position is ignored, unlike Unity, which also turns the body by the torque the force
    /// gives about it.
    /// </summary>
    public void AddForceAtPosition(Vector3 force, Vector3 position) => this.force += force;
}

public class Collider : Component { }

public class BoxCollider : Collider
{
    public Vector3 size = Vector3.one;
    public Bounds bounds => new(transform.position, Physics.Turned(Vector3.Scale(size, transform.localScale), transform.rotation));
}

public class WheelCollider : Collider
{
    public float motorTorque, brakeTorque, steerAngle, rpm;
    public void GetWorldPose(out Vector3 pos, out Quaternion quat)
    {
        pos = transform.position;
        quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
    }
}

public record struct ContactPoint(Vector3 point, Vector3 normal);

public record Collision(ContactPoint[] contacts, Vector3 relativeVelocity);

public record struct RaycastHit(Transform transform, float distance);

public struct LayerMask
{
    public static string[] names = new string[32];
    public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
}

public static class Physics
{
    public static Vector3 gravity = new(0, -9.81f, 0);
    static HashSet<(BoxCollider, BoxCollider)> touching = new();

    static IEnumerable<BoxCollider> Boxes(int layerMask) =>
        Host.objects.Where(g => g.activeInHierarchy && (layerMask >> g.layer & 1) == 1).SelectMany(g => g.components.OfType<BoxCollider>());
    static Vector3 Abs(Vector3 v) => new(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));
    // The size of the axis-aligned box around a turned box.
    internal static Vector3 Turned(Vector3 size, Quaternion rotation) =>
        Abs(rotation * new Vector3(size.x, 0, 0)) + Abs(rotation * new Vector3(0, size.y, 0)) + Abs(rotation * new Vector3(0, 0, size.z));

    public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
    {
        var box = new Bounds(center, Turned(halfExtents * 2, orientation));
        return Boxes(layerMask).Where(c => c.bounds.Intersects(box)).ToArray();
    }

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        direction = direction.normalized;
        foreach (var c in Boxes(layerMask))
        {
            var b = c.bounds;
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0, unlike Unity, which ignores
            // colliders the ray starts in.
            if (near <= far && (!hitInfo.transform || near < hitInfo.distance)) hitInfo = new RaycastHit(c.transform, near);
        }
        return hitInfo.transform;
    }

    // Moves each body, then pushes it out of what it overlaps along the shallowest axis, stopping it there; the
    // collider's object gets OnCollisionEnter, with the speed before the push, when the two start to touch.
    internal static void Step(List<Component> live)
    {
        float dt = Time.deltaTime;
        var all = Boxes(-1).ToList();
        foreach (var rb in live.OfType<Rigidbody>().Where(r => r))
        {
            if (rb.useGravity) rb.velocity += gravity * dt;
            rb.velocity += rb.force / rb.mass * dt;
            rb.force = Vector3.zero;
            rb.transform.position += rb.velocity * dt;
            var (own, speed) = (rb.GetComponentsInChildren<BoxCollider>(), rb.velocity);
            foreach (var a in own)
                foreach (var b in all.Except(own))
                {
                    Bounds ba = a.bounds, bb = b.bounds;
                    Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max), depth = hi - lo;
                    if (depth.x <= 0 || depth.y <= 0 || depth.z <= 0)
                    {
                        touching.Remove((a, b));
                        continue;
                    }
                    int i = depth.x < depth.y ? (depth.x < depth.z ? 0 : 2) : (depth.y < depth.z ? 1 : 2);
                    Vector3 normal = (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward) * Mathf.Sign(ba.center[i] - bb.center[i]);
                    var other = b.GetComponentInParent<Rigidbody>();
                    var hit = new Collision(new[] { new ContactPoint((lo + hi) / 2, normal) }, speed - (other ? other.velocity : Vector3.zero));
                    rb.transform.position += normal * depth[i];
                    rb.velocity -= normal * MathF.Min(0, Vector3.Dot(rb.velocity, normal));
                    // Only the moving body's collider object gets OnCollisionEnter; Unity also
                    // sends it to the other collider's object and to the Rigidbody's object.
                    if (touching.Add((a, b)))
                        foreach (var c in a.gameObject.components.ToList()) Host.Send(c, "OnCollisionEnter", hit);
                }
        }
    }
}
