// Stand-in for the Unity engine (UnityEngine): objects, components and their Awake/Start, as far as the mod uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }

    /// <summary>
    /// Unity's bool conversion is also false for destroyed objects; this stub checks only for null.
    /// </summary>
    public static implicit operator bool(Object obj) => obj is not null;

    public static GameObject Instantiate(GameObject original)
    {
        var copy = new GameObject(original.name);
        foreach (var component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        // Unity defers Start until just before the next frame, but this stub runs it here right
        // after Awake, and its memberwise copies share reference fields with the original.
        copy.components.ForEach(component => component.Send("Awake"));
        copy.components.ForEach(component => component.Send("Start"));
        return copy;
    }
}

public class ScriptableObject : Object { }

public class GameObject : Object
{
    internal readonly List<Component> components = new();

    public GameObject(string name) => this.name = name;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        component.Send("Awake");
        component.Send("Start");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
}

public class Component : Object
{
    public GameObject gameObject;

    public override string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal void Send(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour { }

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator *(float d, Vector3 a) => new(d * a.x, d * a.y, d * a.z);
}

public static class Random
{
    static readonly System.Random random = new();

    static float Next() => (float)random.NextDouble() * 2 - 1;

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 point;
            do point = new(Next(), Next(), Next());
            while (point.x * point.x + point.y * point.y + point.z * point.z > 1);
            return point;
        }
    }
}

public class AddComponentMenu : Attribute
{
    public AddComponentMenu(string menuName) { }
}
