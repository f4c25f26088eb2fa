// Stand-in for the Unity engine: objects, components, messages, coroutines and the frame loop that
// the host (example/) drives. Only the members that the game and its start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public string name;

    // As in the engine, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    internal Object Copy() => (Object)MemberwiseClone();

    public static void Destroy(Object obj, float t = 0f) => Engine.destroyQueue.Add((obj, Time.time + t));

    /// <summary>
    /// Only a GameObject original is handled here; Unity also accepts a component, copying its
    /// object and returning the copied component.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        Engine.Clone(original as GameObject, null, (position, rotation)) as T;

    public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original as GameObject, parent, null) as T;

    public static T FindAnyObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();

    public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
        Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
}

public enum FindObjectsSortMode { None }

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    public Transform transform { get; }
    /// <summary>
    /// Any string is accepted as a tag here, while Unity throws when a tag is not defined in its
    /// settings.
    /// </summary>
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        // Of the listed component types, only RectTransform is honoured here; Unity adds every
        // listed component.
        transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
        Attach(transform);
        Engine.objects.Add(this);
    }

    internal void Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T();
        Attach(c);
        if (activeInHierarchy) Engine.Wake(c);
        return c;
    }

    public void SetActive(bool value)
    {
        if (activeSelf == value) return;
        bool was = activeInHierarchy;
        activeSelf = value;
        if (was != activeInHierarchy) Engine.Activate(this, value);
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    public bool TryGetComponent<T>(out T component) where T : class => (component = GetComponent<T>()) != null;
    public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

    public T[] GetComponentsInChildren<T>() where T : class =>
        components.OfType<T>().Concat(transform.children.Where(c => c.gameObject.activeSelf)
            .SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    public void SendMessage(string methodName, object value)
    {
        // A message that no behaviour receives is silently dropped here, while Unity's default
        // reports an error.
        foreach (var b in components.OfType<Behaviour>().ToArray()) b.Send(methodName, value);
    }

    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();
    private Transform _parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent { get => _parent; set => SetParent(value); }
    public int childCount => children.Count;

    public Vector3 position
    {
        // Computed without scale, since this Transform has none; Unity's world position also
        // applies the parents' scale.
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        var (pos, rot) = (position, rotation);
        _parent?.children.Remove(this);
        _parent = p;
        p?.children.Add(this);
        if (worldPositionStays) (position, rotation) = (pos, rot);
    }
}

public class RectTransform : Transform { }

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool awoken, started;

    // Messages are found by name on the most derived type first, private ones too; an exception
    // is logged and the frame goes on.
    internal void Send(string message, object arg = null)
    {
        MethodInfo method = null;
        for (var t = GetType(); method == null && t != typeof(Behaviour); t = t.BaseType)
            method = t.GetMethod(message, Engine.Members);
        try { method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { arg }); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }
}

public class MonoBehaviour : Behaviour
{
    internal List<Coroutine> routines = new();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { body = routine };
        routines.Add(c);
        c.Step(this);
        return c;
    }

    public void StopCoroutine(Coroutine routine) => routines.Remove(routine);
    public void StopAllCoroutines() => routines.Clear();
    /// <summary>
    /// Run as a coroutine here, so StopAllCoroutines also cancels a pending Invoke, which in Unity
    /// only CancelInvoke does.
    /// </summary>
    public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

    private IEnumerator InvokeLater(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Send(methodName);
    }

    internal void Resume()
    {
        foreach (var c in routines.ToArray())
            if (routines.Contains(c) && c.frame < Time.frameCount && c.wakeAt <= Time.time) c.Step(this);
    }
}

public sealed class Coroutine
{
    internal IEnumerator body;
    internal float wakeAt;
    internal int frame;

    internal void Step(MonoBehaviour owner)
    {
        bool more = false;
        try { more = body.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); }
        if (!more) owner.routines.Remove(this);
        (frame, wakeAt) = (Time.frameCount, more && body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f);
    }
}

public class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

public class ScriptableObject : Object { }

// The host's handle on the engine: it builds scenes through sceneBuilder and runs frames.
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(Object obj, float at)> destroyQueue = new();
    internal static int pendingScene = -1;
    private static bool _loading;
    private static float _fixedTime;
    public const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    public static Action<int> sceneBuilder;

    // Unloads every object, has the host build scene n, then wakes what it built.
    public static void LoadScene(int n)
    {
        foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) Kill(go);
        destroyQueue.Clear();
        pendingScene = -1;
        _loading = true;
        sceneBuilder(n);
        _loading = false;
        foreach (var go in objects.Where(g => g.activeInHierarchy).ToArray())
            foreach (var c in go.components.ToArray()) Wake(c);
    }

    public static void Frame(float dt)
    {
        Time.deltaTime = dt * Time.timeScale;
        Time.time += Time.deltaTime;
        Time.frameCount++;
        ForEach(b => b.enabled && !b.started, b => { b.started = true; b.Send("Start"); });
        float frameDelta = Time.deltaTime;
        for (_fixedTime += frameDelta; _fixedTime >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime)
        {
            Time.deltaTime = Time.fixedDeltaTime;
            ForEach(b => b.enabled && b.started, b => b.Send("FixedUpdate"));
            Physics.Simulate(Time.fixedDeltaTime);
        }
        Time.deltaTime = frameDelta;
        ForEach(b => b.enabled && b.started, b => b.Send("Update"));
        ForEach(b => true, b => (b as MonoBehaviour)?.Resume());
        foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToArray())
        {
            destroyQueue.Remove(d);
            Kill(d.obj);
        }
        if (pendingScene >= 0) LoadScene(pendingScene);
    }

    private static void ForEach(Func<Behaviour, bool> when, Action<Behaviour> act)
    {
        foreach (var go in objects.ToArray())
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
                if (!b.destroyed && b.awoken && go.activeInHierarchy && when(b)) act(b);
    }

    internal static void Wake(Component c)
    {
        if (_loading || c is not Behaviour b) return;
        if (!b.awoken)
        {
            b.awoken = true;
            b.Send("Awake");
        }
        if (b.enabled) b.Send("OnEnable");
    }

    internal static void Activate(GameObject go, bool on)
    {
        if (_loading) return;
        foreach (var c in go.components.ToArray())
            if (on) Wake(c);
            else Disable(c);
        foreach (var t in go.transform.children.ToArray())
            if (t.gameObject.activeSelf) Activate(t.gameObject, on);
    }

    private static void Disable(Component c)
    {
        if (c is Behaviour b && b.awoken && b.enabled) b.Send("OnDisable");
        if (c is MonoBehaviour m) m.StopAllCoroutines();
    }

    private static void Kill(Object o)
    {
        if (o == null) return;
        if (o is GameObject go)
        {
            foreach (var t in go.transform.children.ToArray()) Kill(t.gameObject);
            if (go.activeInHierarchy) Activate(go, false);
            go.transform.SetParent(null);
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
        }
        else if (o is Component c)
        {
            if (c.gameObject.activeInHierarchy) Disable(c);
            c.gameObject.components.Remove(c);
        }
        o.destroyed = true;
    }

    // A copy of the object with its children and components; references inside the copied
    // hierarchy point at the copies.
    internal static GameObject Clone(GameObject original, Transform parent, (Vector3, Quaternion)? pose)
    {
        var map = new Dictionary<Object, Object>();
        var root = Copy(original, map);
        foreach (var c in map.Values.OfType<Component>())
            for (var t = c.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Engine.Members))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
        root.transform.SetParent(parent, false);
        if (pose != null) (root.transform.localPosition, root.transform.localRotation) = pose.Value;
        if (root.activeInHierarchy) Activate(root, true);
        return root;
    }

    private static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
    {
        var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
        map[src] = go;
        map[src.transform] = go.transform;
        go.transform.localPosition = src.transform.localPosition;
        go.transform.localRotation = src.transform.localRotation;
        foreach (var c in src.components.Where(c => c is not Transform))
        {
            var copy = (Component)c.Copy();
            if (copy is Behaviour b) b.awoken = b.started = false;
            if (copy is MonoBehaviour m) m.routines = new();
            go.Attach(copy);
            map[c] = copy;
        }
        foreach (var t in src.transform.children) Copy(t.gameObject, map).transform.SetParent(go.transform, false);
        if (!src.activeSelf) go.SetActive(false);
        return go;
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static int frameCount { get; internal set; }
    public static float timeScale = 1f;
    public static float fixedDeltaTime = 0.02f;
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
    public static void LogWarning(object message) => Console.Error.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
    public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
}

public enum KeyCode { None, Escape }

// The host sets what is held each frame; down holds what was pressed in this frame.
public static class Input
{
    public static Vector3 mousePosition;
    public static readonly Dictionary<string, float> axes = new();
    public static readonly HashSet<string> held = new(), down = new();

    /// <summary>
    /// An axis never set reads 0 here, where Unity throws for an axis missing from its input
    /// settings.
    /// </summary>
    public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetButton(string buttonName) => held.Contains(buttonName);
    public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
}

public static class Application
{
    public static event Action quitting;
    /// <summary>
    /// Only raises quitting and returns; Unity ends the player, and in the editor it ignores the
    /// call.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

public class SerializeField : Attribute { }

public class HeaderAttribute(string header) : Attribute { }

public class RangeAttribute(float min, float max) : Attribute { }
