// Stand-in for the Unity engine: only what the game's scripts, the example and the tests call; Engine runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static List<Invocation> invokes = new List<Invocation>();
    internal static double time;

    public static void NewScene()
    {
        objects.Clear();
        behaviours.Clear();
        invokes.Clear();
        time = 0;
        PlayerPrefs.values.Clear();
        SystemInfo.operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    public static void Frame()
    {
        // Each frame here lasts a fixed 0.02 s and runs FixedUpdate exactly once before Update; in
        // Unity deltaTime follows real frame time and FixedUpdate may run zero or several times
        // per frame.
        Time.deltaTime = 0.02f;
        MonoBehaviour[] list = behaviours.ToArray();
        foreach (MonoBehaviour b in list.Where(b => !b.awake && b.gameObject.activeSelf))
        {
            b.awake = true;
            Call(b, "Awake");
        }
        foreach (MonoBehaviour b in list.Where(b => b.awake && b.live != b.enabled))
        {
            b.live = b.enabled;
            if (b.live)
                Call(b, "OnEnable");
        }
        foreach (MonoBehaviour b in list.Where(b => b.live && !b.begun))
        {
            b.begun = true;
            Call(b, "Start");
        }
        foreach (string message in new[] { "FixedUpdate", "Update" })
            foreach (MonoBehaviour b in list.Where(b => b.live && b.enabled && b.gameObject.activeSelf))
                Call(b, message);
        time += Time.deltaTime;
        for (Invocation due; (due = invokes.Where(i => i.due <= time + 1e-4).OrderBy(i => i.due).FirstOrDefault()) != null;)
        {
            if (due.rate > 0)
                due.due += due.rate;
            else
                invokes.Remove(due);
            Call(due.target, due.method);
        }
        Input.touches = new Touch[0];
        Input.releasedButton = -1;
    }

    internal static void Call(MonoBehaviour b, string method)
    {
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
    }
}

class Invocation
{
    public MonoBehaviour target;
    public string method;
    public double due;
    public float rate;
}

public class Object
{
    public string name;

    /// <summary>
    /// Only a GameObject original works here, and the copy gets just the name with "(Clone)", the
    /// tag, position, rotation and scale, with no components; Unity's Instantiate clones every
    /// component and child.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object
    {
        Transform source = (original as GameObject).transform;
        GameObject copy = new GameObject(original.name + "(Clone)");
        copy.tag = source.gameObject.tag;
        copy.transform.position = source.position;
        copy.transform.rotation = source.rotation;
        copy.transform.localScale = source.localScale;
        return copy as T;
    }

    public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.OfType<T>().ToArray();
}

public enum SendMessageOptions { DontRequireReceiver }

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeSelf { get; private set; } = true;

    /// <summary>
    /// Only the flag changes here; Unity also calls OnDisable or OnEnable when an object is
    /// deactivated or activated.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        if (component is MonoBehaviour behaviour)
            Engine.behaviours.Add(behaviour);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.name == name);

    /// <summary>
    /// Any tag no active object has gives null here; Unity throws for a tag not defined in its tag
    /// list.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.tag == tag);

    public void SendMessage(string methodName, SendMessageOptions options)
    {
        foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            Engine.Call(behaviour, methodName);
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public Component GetComponent(Type type) => gameObject.components.FirstOrDefault(type.IsInstanceOfType);
}

public class MonoBehaviour : Component
{
    public bool enabled = true;
    internal bool awake, live, begun;

    public void Invoke(string methodName, float time)
    {
        InvokeRepeating(methodName, time, 0);
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        Engine.invokes.Add(new Invocation { target = this, method = methodName, due = Engine.time + time, rate = repeatRate });
    }

    public void CancelInvoke(string methodName)
    {
        Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public static void print(object message)
    {
        Debug.Log(message);
    }
}

public enum Space { World }

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = new Quaternion(0, 0, 0, 1);
    public Vector3 localScale = new Vector3(1, 1, 1);

    /// <summary>
    /// There are no parents in this stub, so localPosition is the world position; in Unity it is
    /// relative to the parent.
    /// </summary>
    public Vector3 localPosition { get => position; set => position = value; }

    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        Vector3 local = Quaternion.Inverse(rotation) * (point - position);
        return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
    }

    public void Translate(float x, float y, float z, Space relativeTo)
    {
        position += new Vector3(x, y, z);
    }
}

public class Camera : Component
{
    public float orthographicSize;
    public float aspect;
}

/// <summary>
/// No physics runs here: velocity is never applied, there is no gravity or collision, and
/// MovePosition sets the position at once instead of during the next physics step.
/// </summary>
public class Rigidbody : Component
{
    public Vector3 velocity;

    public Vector3 position => transform.position;

    public void MovePosition(Vector3 position)
    {
        transform.position = position;
    }
}

public class AudioSource : Component
{
    public void Play()
    {
        Debug.Log("AudioSource.Play: " + gameObject.name);
    }
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 d = a - b;
        return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    public void Normalize()
    {
        float length = Distance(this, zero);
        this = length > 1e-5f ? this / length : zero;
    }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        return new Vector3(Mathf.SmoothDamp(current.x, target.x, ref currentVelocity.x, smoothTime),
                           Mathf.SmoothDamp(current.y, target.y, ref currentVelocity.y, smoothTime),
                           Mathf.SmoothDamp(current.z, target.z, ref currentVelocity.z, smoothTime));
    }

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);

    static Quaternion Turn(float ax, float ay, float az, float degrees)
    {
        float s = (float)Math.Sin(degrees * Math.PI / 360);
        return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(degrees * Math.PI / 360));
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z);
        Vector3 t = Cross(u, v) * 2;
        return v + t * q.w + Cross(u, t);
    }

    static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

public static class Mathf
{
    public static float Max(float a, float b) => Math.Max(a, b);

    public static float Abs(float f) => Math.Abs(f);

    public static int RoundToInt(float f) => (int)Math.Round(f);

    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
    {
        float omega = 2f / smoothTime;
        float change = current - target;
        float push = currentVelocity + omega * change;
        float decay = (float)Math.Exp(-omega * Time.deltaTime);
        currentVelocity = (currentVelocity - omega * push * Time.deltaTime) * decay;
        return target + (change + push * Time.deltaTime) * decay;
    }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 p;
            do
                p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
            while (Vector3.Distance(p, Vector3.zero) > 1);
            return p;
        }
    }
}

public static class Time
{
    public static float deltaTime;
}

public enum TouchPhase { Stationary, Ended }

public struct Touch
{
    public TouchPhase phase;
}

public static class Input
{
    public static Touch[] touches = new Touch[0];
    public static int releasedButton = -1;

    public static int touchCount => touches.Length;

    public static Touch GetTouch(int index) => touches[index];

    public static bool GetMouseButtonUp(int button) => button == releasedButton;
}

public static class SystemInfo
{
    public static string operatingSystem;
}

public static class PlayerPrefs
{
    internal static Dictionary<string, int> values = new Dictionary<string, int>();

    public static int GetInt(string key) => values.GetValueOrDefault(key);

    public static void SetInt(string key, int value)
    {
        values[key] = value;
    }

    /// <summary>
    /// Does nothing; values stay in memory until Engine.NewScene clears them, whereas Unity writes
    /// them to disk.
    /// </summary>
    public static void Save()
    {
    }
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }
}
