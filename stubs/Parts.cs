// Stand-in for the Unity engine: math types with the engine's meaning (left-handed, y up, z forward),
// physics on axis-aligned boxes with no gravity or collision response, and rendering and animation
// parts that keep what the code sets for the host to print. Only the members that the code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine;

/// <summary>
/// Physics.Simulate steps every Rigidbody, then tests the Bounds of each enabled collider against
/// each trigger. It keeps the overlapping pairs in a static set, so a pair gets OnTriggerEnter only
/// on the first frame it touches. Raycast and OverlapSphere filter colliders by the layer bit of
/// their GameObject and then test Bounds. Camera.ScreenPointToRay turns a screen point into a Ray
/// through the camera's rotation. Quaternion arithmetic goes through System.Numerics.
/// </summary>
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => default;
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 right => new(1, 0, 0);

    /// <summary>
    /// Any index other than 0 or 1 gives z, while Unity throws for an index outside 0 to 2.
    /// </summary>
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public float magnitude => MathF.Sqrt(x * x + y * y);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new(0, 0, 0, 1);

    private N.Quaternion Numerics => new(x, y, z, w);
    private static Quaternion From(N.Quaternion q) => new(q.X, q.Y, q.Z, q.W);

    public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numerics * b.Numerics);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.Numerics);
        return new Vector3(r.X, r.Y, r.Z);
    }

    public static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.Numerics));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => From(N.Quaternion.Slerp(a.Numerics, b.Numerics, Math.Clamp(t, 0f, 1f)));

    // The rotation whose z axis is forward and whose y axis lies toward upwards.
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        var z = forward.normalized;
        var x = Vector3.Cross(upwards, z).normalized;
        var y = Vector3.Cross(z, x);
        return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(
            x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)));
    }
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180f;
    public static float Abs(float f) => MathF.Abs(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Max(float a, float b) => MathF.Max(a, b);
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

public static class Random
{
    private static readonly System.Random Generator = new();
    public static int Range(int minInclusive, int maxExclusive) => Generator.Next(minInclusive, maxExclusive);
    /// <summary>
    /// NextDouble stays below 1, so the maximum is never returned, while Unity's float Range can
    /// return it.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Generator.NextDouble() * (maxInclusive - minInclusive);
}

public struct Bounds
{
    public Vector3 center, size;

    public Bounds(Vector3 center, Vector3 size) => (this.center, this.size) = (center, size);

    public Vector3 min => center - size / 2f;
    public Vector3 max => center + size / 2f;

    public bool Intersects(Bounds b) =>
        min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

    public Vector3 ClosestPoint(Vector3 p) =>
        new(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));

    // Distance is where the ray enters the box, negative when it starts inside.
    public bool IntersectRay(Ray ray, out float distance)
    {
        float near = float.NegativeInfinity, far = float.PositiveInfinity;
        for (int i = 0; i < 3; i++)
        {
            float o = ray.origin[i], d = ray.direction[i];
            if (MathF.Abs(d) < 1e-9f)
            {
                if (o < min[i] || o > max[i]) far = float.NegativeInfinity;
                continue;
            }
            float a = (min[i] - o) / d, b = (max[i] - o) / d;
            near = MathF.Max(near, MathF.Min(a, b));
            far = MathF.Min(far, MathF.Max(a, b));
        }
        distance = near;
        return near <= far && far >= 0;
    }
}

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);
    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane
{
    public Vector3 normal;
    public float distance;

    public Plane(Vector3 inNormal, Vector3 inPoint) => (normal, distance) = (inNormal.normalized, -Vector3.Dot(inNormal.normalized, inPoint));

    // False when the ray is parallel to the plane or points away from it.
    public bool Raycast(Ray ray, out float enter)
    {
        float along = Vector3.Dot(ray.direction, normal);
        enter = MathF.Abs(along) < 1e-6f ? 0f : (-Vector3.Dot(ray.origin, normal) - distance) / along;
        return enter > 0f;
    }
}

public struct Color
{
    public float r, g, b, a;
    public static Color white => new() { r = 1, g = 1, b = 1, a = 1 };
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public enum ForceMode { Force, Impulse }

public class Rigidbody : Component
{
    public Vector3 linearVelocity, angularVelocity;
    public float linearDamping;
    public bool isKinematic, useGravity = true, freezeRotation;
    private Vector3 _force, _impulse;

    public Vector3 position { get => transform.position; set => transform.position = value; }

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (mode == ForceMode.Impulse) _impulse += force;
        else _force += force;
    }

    /// <summary>
    /// useGravity and freezeRotation are ignored here, and angularVelocity never moves the body.
    /// Unity applies gravity when useGravity is set.
    /// </summary>
    internal void Step(float dt)
    {
        if (!isKinematic)
        {
            linearVelocity = (linearVelocity + _force * dt + _impulse) / (1f + dt * linearDamping);
            position += linearVelocity * dt;
        }
        _force = _impulse = Vector3.zero;
    }
}

public abstract class Collider : Component
{
    public bool enabled = true, isTrigger;
    public abstract Bounds bounds { get; }
    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
}

public class BoxCollider : Collider
{
    public Vector3 center, size = Vector3.one;
    public override Bounds bounds => new(transform.position + center, size);
}

public struct RaycastHit
{
    public Collider collider;
    public float distance;
    public Transform transform => (collider.attachedRigidbody ?? (Component)collider).transform;
}

public static class Physics
{
    private static HashSet<(Collider, Collider)> _touching = new();

    private static Collider[] Colliders(int layerMask) => Object.FindObjectsByType<Collider>(FindObjectsSortMode.None)
        .Where(c => c.enabled && (layerMask >> c.gameObject.layer & 1) == 1).ToArray();

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
        Raycast(origin, direction, out _, maxDistance, layerMask);

    // A collider that holds the origin is not hit.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        var ray = new Ray(origin, direction);
        foreach (var c in Colliders(layerMask))
            if (c.bounds.IntersectRay(ray, out float d) && d > 0f && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                hitInfo = new RaycastHit { collider = c, distance = d };
        return hitInfo.collider != null;
    }

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
        Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).magnitude <= radius).ToArray();

    // Moves the bodies, then sends OnTriggerEnter to both sides of each new overlap of a trigger
    // with a collider, where one of them has a rigidbody.
    internal static void Simulate(float dt)
    {
        foreach (var rb in Object.FindObjectsByType<Rigidbody>(FindObjectsSortMode.None)) rb.Step(dt);
        var all = Colliders(-1);
        var now = new HashSet<(Collider, Collider)>();
        foreach (var t in all.Where(c => c.isTrigger))
            foreach (var c in all)
                if (c.gameObject != t.gameObject && (c.attachedRigidbody != null || t.attachedRigidbody != null)
                    && t.bounds.Intersects(c.bounds) && now.Add((t, c)) && !_touching.Contains((t, c)))
                {
                    t.gameObject.SendMessage("OnTriggerEnter", c);
                    c.gameObject.SendMessage("OnTriggerEnter", t);
                }
        // Ended overlaps are simply dropped from the set: no OnTriggerStay or OnTriggerExit is
        // ever sent, unlike Unity.
        _touching = now;
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;
    /// <summary>
    /// The screen is a fixed 800 by 600, while Unity reports the real pixel size of the camera.
    /// </summary>
    public const int pixelWidth = 800, pixelHeight = 600;

    public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

    public Ray ScreenPointToRay(Vector3 pos)
    {
        float h = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f), w = h * pixelWidth / pixelHeight;
        var local = new Vector3((2f * pos.x / pixelWidth - 1f) * w, (2f * pos.y / pixelHeight - 1f) * h, 1f);
        return new Ray(transform.position, transform.rotation * local);
    }
}

public class Animator : Behaviour
{
    private readonly Dictionary<string, bool> _parameters = new();
    public void SetBool(string name, bool value) => _parameters[name] = value;
    public bool GetBool(string name) => _parameters.GetValueOrDefault(name);
    /// <summary>
    /// A trigger stays true until SetBool clears it, while Unity resets it once a transition
    /// consumes it.
    /// </summary>
    public void SetTrigger(string name) => _parameters[name] = true;
}

// A system that does not loop stops by itself after its duration.
public class ParticleSystem : Component
{
    public bool loop = true;
    public float duration = 5f;
    private float _stopAt = float.NegativeInfinity;
    public bool isPlaying => loop ? _stopAt == float.PositiveInfinity : Time.time < _stopAt;
    public void Play() => _stopAt = loop ? float.PositiveInfinity : Time.time + duration;
    public void Stop() => _stopAt = float.NegativeInfinity;
}

public class Sprite : Object { }

public class Material : Object
{
    private readonly Dictionary<string, Color> _colors = new();
    public Color GetColor(string name) => _colors.GetValueOrDefault(name, Color.white);
    public void SetColor(string name, Color value) => _colors[name] = value;
}

public class Renderer : Component
{
    /// <summary>
    /// The array comes back exactly as it was set, so a caller edits the very materials it
    /// assigned, while Unity's getter gives instanced copies.
    /// </summary>
    public Material[] materials = { };
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
}
