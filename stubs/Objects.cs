// Stand-in for the Unity engine's objects and its message loop (Object, GameObject, Component, Transform,
// MonoBehaviour, coroutines, Time, Debug). Host is the engine's own part: it runs frames and empties the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool dead;
    public virtual string name { get; set; }
    public static implicit operator bool(Object o) => o is not null && !o.dead;
    public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    internal Object Shallow() => (Object)MemberwiseClone();
    /// <summary>
    /// The clone keeps the original's name and is active, unlike Unity, which appends (Clone) and
    /// keeps the original's active state; components are shallow copies, so their fields still
    /// point where the original's did, whereas Unity points references inside the copied hierarchy
    /// at the clone.
    /// </summary>
    public static GameObject Instantiate(GameObject original) => original.Copy(null, true);
    public static void Destroy(Object obj, float t = 0) => Host.doomed.Add((obj, Time.time + t));
}

public class GameObject : Object
{
    public string tag;
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; private set; }
    internal List<Component> components = new();
    public GameObject(string name = "GameObject")
    {
        this.name = name;
        components.Add(transform = new Transform { gameObject = this });
        Host.objects.Add(this);
    }
    public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value)
    {
        activeSelf = value;
        // Only Awake is sent here; OnEnable and OnDisable, which Unity sends on activation
        // changes, never are.
        Host.Wake(this);
    }
    // As the engine's serializer leaves them, a new component's public arrays are empty, not null.
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        foreach (var f in typeof(T).GetFields())
            if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
        components.Add(c);
        Host.Wake(this);
        return c;
    }
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
    /// <summary>
    /// Inactive children are included, unlike Unity's GetComponentsInChildren without arguments,
    /// which skips them.
    /// </summary>
    public T[] GetComponentsInChildren<T>() where T : Component => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
    internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);
    // A prefab's copy is active, with copies of its children and components.
    internal GameObject Copy(Transform parent, bool root = false)
    {
        var g = (GameObject)Shallow();
        g.activeSelf |= root;
        g.components = components.Select(c =>
        {
            var k = (Component)c.Shallow();
            k.gameObject = g;
            k.awake = k.started = false;
            return k;
        }).ToList();
        g.transform = g.GetComponent<Transform>();
        g.transform.children = new();
        (g.transform.p = parent)?.children.Add(g.transform);
        Host.objects.Add(g);
        foreach (var t in transform.children) t.gameObject.Copy(g.transform);
        if (root) Host.Wake(g);
        return g;
    }
}

public class Component : Object
{
    internal bool awake, started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : Component => gameObject.GetComponentInParent<T>();
    public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
}

public enum Space { Self }

public class Transform : Component, IEnumerable
{
    internal Transform p;
    internal List<Transform> children = new();
    public Vector3 localPosition, localScale = Vector3.one;
    public Quaternion localRotation = Quaternion.identity;
    // Setting the parent keeps the world position and rotation.
    public Transform parent
    {
        get => p;
        set
        {
            var (pos, rot) = (position, rotation);
            p?.children.Remove(this);
            (p = value)?.children.Add(this);
            position = pos;
            rotation = rot;
        }
    }
    public Vector3 position { get => p ? p.TransformPoint(localPosition) : localPosition; set => localPosition = p ? p.InverseTransformPoint(value) : value; }
    public Quaternion rotation { get => p ? p.rotation * localRotation : localRotation; set => localRotation = p ? Quaternion.Inverse(p.rotation) * value : value; }
    public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 right => rotation * Vector3.right;
    public Vector3 TransformPoint(Vector3 v)
    {
        v = localPosition + localRotation * Vector3.Scale(localScale, v);
        return p ? p.TransformPoint(v) : v;
    }
    public Vector3 InverseTransformPoint(Vector3 v)
    {
        v = Quaternion.Inverse(localRotation) * ((p ? p.InverseTransformPoint(v) : v) - localPosition);
        return new(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
    }
    public Vector3 InverseTransformDirection(Vector3 v) => Quaternion.Inverse(rotation) * v;
    public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
    // The game moves and turns only in its own space.
    public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += rotation * translation;
    public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => localRotation *= Quaternion.Euler(x, y, z);
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public record WaitForSeconds(float seconds);

public static class Time
{
    /// <summary>
    /// Every frame lasts 0.02 s and runs exactly one FixedUpdate, unlike Unity, where frame length
    /// varies and a frame can run zero or several fixed steps.
    /// </summary>
    public static float deltaTime = 0.02f, time;
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public static class Host
{
    public static List<GameObject> objects = new();
    internal static List<(Object obj, float t)> doomed = new();
    static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
    static int frame;

    // Each frame: Start once, FixedUpdate, physics, Update, coroutines, LateUpdate, OnGUI, then the destroys due.
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            void All(string message)
            {
                foreach (var c in live) if (c && c.gameObject.activeInHierarchy) Send(c, message);
            }
            foreach (var c in live.Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            All("FixedUpdate");
            Physics.Step(live);
            All("Update");
            foreach (var r in routines.ToList())
                if (!r.owner || r.at <= Time.time && r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    if (r.owner) Resume(r.owner, r.routine);
                }
            All("LateUpdate");
            GUI.drawn.Clear();
            All("OnGUI");
            Time.time = ++frame * Time.deltaTime;
            foreach (var d in doomed.Where(d => d.t <= Time.time).ToList())
            {
                doomed.Remove(d);
                Kill(d.obj);
            }
        }
    }
    public static void Clear()
    {
        foreach (var g in objects.ToList()) Kill(g);
        routines.Clear();
        doomed.Clear();
        Time.time = frame = 0;
    }
    // Runs a coroutine to its next yield; null waits a frame.
    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        // Any yielded value other than WaitForSeconds, nested enumerators included, waits one
        // frame; Unity would run a yielded enumerator to its end first.
        if (routine.MoveNext()) routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime / 2)));
    }
    internal static void Wake(GameObject g)
    {
        foreach (var c in g.Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList())
            if (!c.awake)
            {
                c.awake = true;
                Send(c, "Awake");
            }
    }
    static void Kill(Object obj)
    {
        if (!obj) return;
        if (obj is GameObject g)
        {
            g.transform.p?.children.Remove(g.transform);
            foreach (var o in g.Tree().ToList())
            {
                objects.Remove(o);
                foreach (var c in o.components.ToList()) Kill(c);
                o.dead = true;
            }
        }
        else if (obj is Component c)
        {
            c.gameObject.components.Remove(c);
            if (c.awake) Send(c, "OnDestroy");
        }
        obj.dead = true;
    }
    // A script's message goes to its method of that name, public or private, the most derived override.
    internal static void Send(Component c, string message, params object[] args)
    {
        if (c is MonoBehaviour && c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is MethodInfo m)
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
