// Plain stand-in for the Unity engine (UnityEngine), which is a host program and is not rebuilt here:
// the scene, its objects and components, and a frame loop (Host) in Unity's order, so that the scripts run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }

    /// <summary>
    /// Only a GameObject may be passed: a component makes the cast throw, unlike Unity, whose
    /// Destroy removes just that component.
    /// </summary>
    public static void Destroy(Object obj) => Host.destroyed.Add((GameObject)obj);

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var source = (GameObject)original;
        var clone = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (var component in source.components)
        {
            // This is a shallow copy: arrays and references to the source's own objects stay
            // shared with the source, unlike Unity, which copies serialized arrays and points such
            // references at the clone.
            var copy = (Component)component.MemberwiseClone();
            copy.gameObject = clone;
            if (copy is MonoBehaviour behaviour)
                behaviour.started = false;
            clone.components.Add(copy);
        }
        return clone;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public Transform transform { get; }
    public GameObject gameObject => this;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Host.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    /// <summary>
    /// Asking for a Transform gives null here, because the transform is not in the list, unlike
    /// Unity, which returns it.
    /// </summary>
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Host.objects.Find(o => o.name == name);

    /// <summary>
    /// A tag that no object has gives an empty array, unlike Unity, which throws for a tag that is
    /// not defined.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.FindAll(o => o.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Quaternion localRotation { get => rotation; set => rotation = value; }

    public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(x, y, z);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public static class Random
{
    static readonly System.Random generator = new System.Random();

    public static int Range(int min, int max) => generator.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    /// <summary>
    /// Prints a text line that the tests read, unlike Unity, which draws in the Scene view and
    /// prints nothing.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) =>
        Console.WriteLine($"DrawLine {start} {end} {color} {duration}s");
}

public static class Input
{
    // The mouse is a device: its caller sets where it is and whether the left button is held.
    public static Vector3 mousePosition;
    public static bool leftButtonHeld;
    internal static bool heldLastFrame;

    public static bool GetMouseButton(int button) => button == 0 && leftButtonHeld;
    public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !heldLastFrame;
    public static bool GetMouseButtonUp(int button) => button == 0 && !leftButtonHeld && heldLastFrame;
}

// The stand-in's own frame loop, no Unity API: what the Unity player does between frames.
public static class Host
{
    internal static List<GameObject> objects = new List<GameObject>();
    internal static HashSet<GameObject> destroyed = new HashSet<GameObject>();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    // A prefab is kept out of play: only its clones join the scene.
    public static void MakePrefab(GameObject prefab) => objects.Remove(prefab);

    public static void Clear()
    {
        objects.Clear();
        destroyed.Clear();
        touching.Clear();
        Input.leftButtonHeld = Input.heldLastFrame = false;
    }

    public static void PlayFrame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        foreach (var behaviour in Behaviours(objects).Where(b => !b.started))
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }

        var colliders = objects.SelectMany(o => o.components.OfType<Collider>()).ToList();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                if (a.Overlaps(b) && now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    Enter(a, b);
                    Enter(b, a);
                }
            }
        touching = now;

        foreach (var behaviour in Behaviours(objects))
            Send(behaviour, "Update");
        foreach (var camera in objects.Where(o => o.GetComponent<Camera>() != null).ToList())
            Send(camera, "OnPreRender");

        objects.RemoveAll(destroyed.Contains);
        destroyed.Clear();
        Input.heldLastFrame = Input.leftButtonHeld;
    }

    static void Enter(Collider collider, Collider other)
    {
        if (collider.isTrigger || other.isTrigger)
            Send(collider.gameObject, "OnTriggerEnter", other);
        else
            Send(collider.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
    }

    static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> owners) =>
        owners.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    // Messages reach the scripts' methods by name, private ones too, as Unity's do.
    static void Send(GameObject target, string message, params object[] args)
    {
        foreach (var behaviour in Behaviours(new[] { target }))
            Send(behaviour, message, args);
    }

    static void Send(MonoBehaviour behaviour, string message, params object[] args) =>
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
}
