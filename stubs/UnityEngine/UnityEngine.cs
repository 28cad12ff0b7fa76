// A stand-in for the Unity engine, not Unity: only what the scripts and example/ call, and the
// engine loop that example/ drives.
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Reflection.BindingFlags;

namespace UnityEngine;

public class SerializeField : Attribute { }

public record struct Vector3(float x, float y, float z)
{
    public static readonly Vector3 right = new(1, 0, 0), left = new(-1, 0, 0), down = new(0, -1, 0);
    public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
}

public record struct Quaternion(Vector3 eulerAngles)
{
    public static Quaternion Euler(float x, float y, float z) => new(new(x, y, z));
}

public record struct Color(float r, float g, float b, float a)
{
    public static readonly Color white = new(1, 1, 1, 1);
}

public static class Time { public static float deltaTime, fixedUnscaledTime; }

public static class Input
{
    internal static string[] held = [], released = [];
    public static bool GetKey(string name) => held.Contains(name);
    public static bool GetKeyUp(string name) => released.Contains(name);
}

public static class Random
{
    /// <summary>
    /// Never returns max, unlike Unity's float Random.Range, which can return it.
    /// </summary>
    public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for this process, unlike Unity, which saves them between runs.
    /// </summary>
    static readonly Dictionary<string, int> values = new();
    public static int GetInt(string key) => values.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => values[key] = value;
}

#pragma warning disable CS0660, CS0661
public class Object
{
    internal bool destroyed, kept;
    internal virtual bool gone => destroyed;
    // Unity's ==: a destroyed object equals null.
    public static bool operator ==(Object a, Object b) => a is null || a.gone ? b is null || b.gone : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    /// <summary>
    /// Marks the object at once, so it equals null right away, unlike Unity, which destroys it
    /// after the current Update loop.
    /// </summary>
    public static void Destroy(Object obj) => obj.destroyed = true;
    public static void DontDestroyOnLoad(Object target) => target.kept = true;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var clone = new GameObject { tag = original.tag };
        foreach (var component in original.components.Skip(1))
        {
            var copy = clone.Add((Component)Activator.CreateInstance(component.GetType()));
            foreach (var field in component.GetType().GetFields(Instance | Public | NonPublic))
                if (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) field.SetValue(copy, field.GetValue(component));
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
    public string tag;
    public bool activeSelf = true;
    internal bool started;
    internal readonly List<Component> components = new();
    public Transform transform => (Transform)components[0];

    public GameObject()
    {
        AddComponent<Transform>();
        Engine.built?.Add(this);
    }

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
    public Vector3 localPosition => position;
    public void Translate(Vector3 translation) => position = position + translation;
    /// <summary>
    /// Adds angles without wrapping, so they can go negative, unlike Unity's eulerAngles, which
    /// stay from 0 to 360.
    /// </summary>
    public void Rotate(Vector3 eulers) => rotation.eulerAngles = rotation.eulerAngles + eulers;
}

public enum RigidbodyConstraints { FreezePosition = 1, FreezeRotationX = 2, FreezeRotationY = 4 }

public class Rigidbody : Component
{
    public bool isKinematic = true;
    public RigidbodyConstraints constraints;
}

public class Collider : Component { }

public record Collision(GameObject gameObject);

public class Animator : Component
{
    public readonly List<string> fired = new();
    public void SetTrigger(string name) => fired.Add(name);
}

public class AsyncOperation { public bool allowSceneActivation; }

public static class Engine
{
    public static readonly Dictionary<string, Action> scenes = new();
    public static readonly List<GameObject> objects = new();
    internal static List<GameObject> built;

    internal static void Load(string sceneName)
    {
        objects.RemoveAll(go => go.destroyed |= !go.kept);
        var entered = built = new();
        scenes[sceneName]();
        built = null;
        objects.AddRange(entered);
        entered.ForEach(go => Send(go, "Awake"));
    }

    // Calls a message, public or private, on each component.
    public static void Send(GameObject go, string message, params object[] args)
    {
        foreach (var component in go.components.ToArray())
            component.GetType().GetMethod(message, Instance | Public | NonPublic)?.Invoke(component, args);
    }

    public static void Frame(float deltaTime, params string[] keysHeld)
    {
        Time.deltaTime = deltaTime;
        Time.fixedUnscaledTime += deltaTime;
        Input.released = Input.held.Except(keysHeld).ToArray();
        Input.held = keysHeld;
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
