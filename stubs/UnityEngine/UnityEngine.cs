// A stand-in for the Unity engine, not Unity: only the members that the Espatulas scripts and
// their host (example/) call, and the little engine loop that the host drives. No physics, no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.Reflection.BindingFlags;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
}

public struct Quaternion
{
    public Vector3 eulerAngles;
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
}

public struct Color
{
    public float r, g, b, a;
    public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
}

public static class Time
{
    public static float deltaTime, fixedUnscaledTime;
}

public static class Input
{
    internal static HashSet<string> held = new(), released = new();
    public static bool GetKey(string name) => held.Contains(name);
    public static bool GetKeyUp(string name) => released.Contains(name);
}

public static class Random
{
    static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, int> values = new();
    public static int GetInt(string key) => values.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => values[key] = value;
}

#pragma warning disable CS0660, CS0661 // Unity's == for destroyed objects; Equals stays by reference
public class Object
{
    internal bool destroyed, kept;
    internal virtual bool gone => destroyed;
    public static bool operator ==(Object a, Object b) => a is null || a.gone ? b is null || b.gone : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static void Destroy(Object obj) => obj.destroyed = true;
    public static void DontDestroyOnLoad(Object target) => target.kept = true;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var clone = new GameObject { tag = original.tag };
        foreach (var component in original.components.Skip(1))
        {
            var copy = clone.Add((Component)Activator.CreateInstance(component.GetType()));
            foreach (var field in component.GetType().GetFields(Instance | Public | NonPublic))
                if (field.IsPublic || field.IsDefined(typeof(SerializeField))) field.SetValue(copy, field.GetValue(component));
        }
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        Engine.objects.Add(clone);
        Engine.Send(clone, "Awake");
        return clone;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    internal bool started;
    internal readonly List<Component> components = new();
    public Transform transform => (Transform)components[0];
    public GameObject() => AddComponent<Transform>();
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    internal override bool gone => destroyed || gameObject.destroyed;
}

public class MonoBehaviour : Component { }

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localPosition { get => position; set => position = value; }
    public void Translate(Vector3 translation) => position = position + translation;
    public void Rotate(Vector3 eulers) => rotation.eulerAngles = rotation.eulerAngles + eulers;
}

[Flags]
public enum RigidbodyConstraints { FreezePosition = 1, FreezeRotationX = 2, FreezeRotationY = 4 }

public class Rigidbody : Component
{
    public bool isKinematic = true;
    public RigidbodyConstraints constraints;
}

public class Collider : Component { }

public class Collision
{
    public GameObject gameObject;
}

public class Animator : Component
{
    public readonly List<string> fired = new();
    public void SetTrigger(string name) => fired.Add(name);
}

public class AsyncOperation
{
    public bool allowSceneActivation;
}

// The engine's loop, driven by the host: the running scene's objects, scene loading and the frames.
public static class Engine
{
    public static readonly Dictionary<string, Func<GameObject[]>> scenes = new();
    public static readonly List<GameObject> objects = new();

    internal static void Load(string sceneName)
    {
        objects.ForEach(go => go.destroyed |= !go.kept);
        objects.RemoveAll(go => go.destroyed);
        var built = scenes[sceneName]();
        objects.AddRange(built);
        foreach (var go in built) Send(go, "Awake");
    }

    // A message is a method of the scripts, private or not, called by name on each component.
    public static void Send(GameObject go, string message, params object[] args)
    {
        foreach (var component in go.components.ToArray())
            component.GetType().GetMethod(message, Instance | Public | NonPublic)?.Invoke(component, args);
    }

    public static void Frame(float deltaTime, params string[] keysHeld)
    {
        Time.deltaTime = deltaTime;
        Time.fixedUnscaledTime += deltaTime;
        Input.released = Input.held.Except(keysHeld).ToHashSet();
        Input.held = keysHeld.ToHashSet();
        foreach (var go in objects.ToArray())
        {
            if (go.destroyed || !go.activeSelf) continue;
            if (!go.started) Send(go, "Start");
            go.started = true;
            Send(go, "Update");
        }
        objects.RemoveAll(go => go.destroyed);
    }
}
