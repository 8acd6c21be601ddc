// Stand-in for Unity's engine, which cannot be had here: only the members that the game's scripts
// and scenes call, and a plain frame loop (Engine) for the host. No renderer and no sound device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class Header : Attribute { public Header(string header) { } }
public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

public struct Vector2 { public float x, y; }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt(Dot(a - b, a - b));
    public Vector3 normalized => Dot(this, this) > 0 ? this * (1 / MathF.Sqrt(Dot(this, this))) : this;
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    // Unity's order: z first, then x, then y.
    public static Quaternion Euler(float x, float y, float z)
    {
        float half = MathF.PI / 360;
        return new Quaternion(0, MathF.Sin(y * half), 0, MathF.Cos(y * half)) * new Quaternion(MathF.Sin(x * half), 0, 0, MathF.Cos(x * half))
            * new Quaternion(0, 0, MathF.Sin(z * half), MathF.Cos(z * half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 axis = new(q.x, q.y, q.z), t = Vector3.Cross(axis, v) * 2;
        return v + t * q.w + Vector3.Cross(axis, t);
    }
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
}

public static class Random
{
    static readonly System.Random source = new();
    /// <summary>
    /// NextDouble stays below 1, so the result never reaches max here, whereas Unity's float Range
    /// can return max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    public static int Range(int min, int max) => source.Next(min, max);
}

public static class Time { public static float time, deltaTime; }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Log("Error: " + message);
}

public enum KeyCode { Escape }
public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}

// Fed by the host: a key or button is down for one frame, an axis holds until set again.
public static class Input
{
    internal static readonly HashSet<object> down = new();
    internal static readonly Dictionary<string, float> axes = new();
    public static Vector3 mousePosition;
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonDown(int button) => down.Contains(button);
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static void Press(object keyOrButton) => down.Add(keyOrButton);
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for the process here, whereas Unity keeps them on disk between
    /// runs.
    /// </summary>
    internal static readonly Dictionary<string, int> values = new();
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static int GetInt(string key) => values.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => values[key] = value;
}

/// <summary>
/// Object has no == operator here, so a destroyed object is not equal to null and only the bool
/// conversion sees it as gone. In Unity, == null is also true for a destroyed object.
/// </summary>
public class Object
{
    internal bool destroyed;
    public string name;
    public static implicit operator bool(Object o) => o != null && !o.destroyed;
    public static T FindFirstObjectByType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

    public static void Destroy(Object obj)
    {
        // Destruction happens at once here, whereas Unity waits until the end of the frame. A
        // destroyed object's children stay in the scene, and a component destroyed alone gets no
        // OnDestroy; Unity destroys children too and sends OnDestroy to a destroyed component.
        if (obj is GameObject gameObject)
        {
            Engine.objects.Remove(gameObject);
            foreach (var component in gameObject.components)
            {
                Engine.Send(component, "OnDestroy");
                component.destroyed = true;
            }
        }
        obj.destroyed = true;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        // Awake is sent at once even on an inactive object, whereas Unity holds an inactive
        // object's Awake until it is activated.
        Engine.Send(component, "Awake");
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
}

public class Behaviour : Component { public bool enabled = true; }
public class Light : Behaviour { public float intensity = 1; }
public class CanvasGroup : Component { public float alpha = 1; }

// A parent carries its children's position, not their rotation.
public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion rotation = new(0, 0, 0, 1);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public Vector3 forward => rotation * Vector3.forward;
    public Transform root => parent == null ? this : parent.root;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

    // Runs to the first `yield return null` now, then a step a frame.
    public void StartCoroutine(IEnumerator routine)
    {
        // Whatever a step yields, the next step comes a frame later. Unlike in Unity, a yielded
        // WaitForSeconds or nested routine is not waited on.
        if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
    }
}

// Blank placeholder art: a name and a length in seconds, no samples.
public class AudioClip : Object
{
    public float length { get; }
    public AudioClip(string name, float length) { this.name = name; this.length = length; }
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    public float volume = 1, time;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => (isPlaying, time) = (false, 0);

    internal void Advance(float deltaTime)
    {
        if (isPlaying && (time += deltaTime) >= clip.length)
        {
            if (loop) time -= clip.length;
            else Stop();
        }
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60;
    public int pixelWidth = 800, pixelHeight = 600;
    public static Camera main => Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

    public Ray ScreenPointToRay(Vector3 position)
    {
        float tan = MathF.Tan(fieldOfView * MathF.PI / 360);
        Vector3 local = new((2 * position.x / pixelWidth - 1) * tan * pixelWidth / pixelHeight, (2 * position.y / pixelHeight - 1) * tan, 1);
        return new Ray { origin = transform.position, direction = (transform.rotation * local).normalized };
    }
}

public struct Ray { public Vector3 origin, direction; }
public struct RaycastHit { public Collider collider; }
public struct LayerMask { public int value; }

// A sphere around its transform.
public class Collider : Component { public float radius = 0.5f; public bool isTrigger; }

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask)
    {
        hitInfo = default;
        foreach (var collider in Engine.Live<Collider>().Where(c => (layerMask.value & 1 << c.gameObject.layer) != 0))
        {
            var toCentre = collider.transform.position - ray.origin;
            float along = Vector3.Dot(toCentre, ray.direction);
            // A miss takes the root of a negative number: NaN fails the test below.
            float distance = along - MathF.Sqrt(collider.radius * collider.radius - Vector3.Dot(toCentre, toCentre) + along * along);
            if (distance >= 0 && distance <= maxDistance)
            {
                hitInfo.collider = collider;
                maxDistance = distance;
            }
        }
        return hitInfo.collider != null;
    }
}

// The host's side: the scene's objects, a frame as Unity runs it, a scene load's field setting.
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
    static HashSet<(Collider, Collider)> touching = new();
    const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static void Send(Component component, string message, params object[] args) =>
        component.GetType().GetMethod(message, AnyInstance)?.Invoke(component, args);

    internal static IEnumerable<T> Live<T>() => objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>());

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        var behaviours = Live<MonoBehaviour>().Where(b => b.enabled).ToList();
        foreach (var behaviour in behaviours.Where(b => !b.started))
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }
        foreach (var behaviour in behaviours.Where(b => b)) Send(behaviour, "Update");
        foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
        {
            invokes.Remove(due);
            if (due.owner) Send(due.owner, due.method);
        }
        coroutines.RemoveAll(c => !c.owner || !c.routine.MoveNext());

        // Both sides of a pair with a trigger hear when they start or stop overlapping.
        var colliders = Live<Collider>().ToList();
        // No Rigidbody is needed here for trigger messages, whereas Unity sends them only when one
        // of the pair has one.
        var now = colliders.SelectMany(a => colliders.Where(b => a != b && (a.isTrigger || b.isTrigger)
            && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius).Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in now.Except(touching)) Tell(a, "OnTriggerEnter", b);
        foreach (var (a, b) in touching.Except(now)) Tell(a, "OnTriggerExit", b);
        touching = now;

        foreach (var source in Live<AudioSource>()) source.Advance(deltaTime);
        Input.down.Clear();
    }

    static void Tell(Collider self, string message, Collider other)
    {
        foreach (var behaviour in self.GetComponents<MonoBehaviour>()) Send(behaviour, message, other);
    }

    // Sets fields by name, private [SerializeField] ones too.
    public static void Set(Component component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) component.GetType().GetField(field, AnyInstance).SetValue(component, value);
    }

    // Clears the scene (each object is destroyed, as a scene change does), time, input and prefs.
    public static void Reset()
    {
        foreach (var gameObject in objects.ToArray()) Object.Destroy(gameObject);
        invokes.Clear();
        coroutines.Clear();
        touching.Clear();
        Time.time = Time.deltaTime = 0;
        Input.down.Clear();
        Input.axes.Clear();
        Input.mousePosition = default;
        PlayerPrefs.values.Clear();
    }
}
