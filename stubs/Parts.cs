// Stand-in for the Unity engine: physics on axis-aligned boxes with no gravity or collision
// response, and rendering and animation parts that keep what the code sets for the host to print.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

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

    // Unit mass; damping as the physics engine applies it.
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
    public Vector3 point;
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
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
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
        _touching = now;
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;
    public int pixelWidth = 800, pixelHeight = 600;

    public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

    public Ray ScreenPointToRay(Vector3 pos)
    {
        float h = System.MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f), w = h * pixelWidth / pixelHeight;
        var local = new Vector3((2f * pos.x / pixelWidth - 1f) * w, (2f * pos.y / pixelHeight - 1f) * h, 1f);
        return new Ray(transform.position, transform.rotation * local);
    }
}

public class Animator : Behaviour
{
    private readonly Dictionary<string, bool> _parameters = new();
    public void SetBool(string name, bool value) => _parameters[name] = value;
    public bool GetBool(string name) => _parameters.GetValueOrDefault(name);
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
    public Material[] materials = { };
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
}
