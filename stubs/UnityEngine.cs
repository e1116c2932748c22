// Stand-in for the Unity engine, not the engine: only the scene graph, components, messages,
// coroutines and the frame loop that these controls use, so that they run outside Unity.
// Engine.Frame plays one frame, the part of the engine that has no API of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Serialization
{
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public void Scale(Vector2 scale) { x *= scale.x; y *= scale.y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and writable at 800 x 600 here; in Unity, Screen.width and height are read-only
        /// and give the real screen size.
        /// </summary>
        public static int width = 800, height = 600;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error, which the gallery test captures; Unity sends the exception to
        /// its console and log.
        /// </summary>
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
    }

    public class BoxCollider : Component
    {
        public Vector3 size, center;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        private Transform _parent;
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            // Keeps localPosition as it is, whereas Unity's parent setter keeps the world position
            // and changes the local one.
            set
            {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;

        /// <summary>
        /// Each step runs to the next yield whatever was yielded, so a WaitForSeconds or a nested
        /// coroutine is not waited on, unlike in Unity.
        /// </summary>
        internal void Step()
        {
            if (!routine.MoveNext()) owner.coroutines.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the named method up to its first yield now; each frame then steps it once.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var coroutine = new Coroutine { owner = this, name = methodName, routine = (IEnumerator)Engine.Call(this, methodName, value) };
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.RemoveAll(c => c.name == methodName);
        }
    }

    public class GameObject
    {
        public string name;
        public bool active = true;
        public readonly Transform transform;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds what the type's RequireComponent names first, then the component, then calls its Awake.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in require.types)
                    if (GetComponent(required) == null) AddComponent(required);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // Only Awake is called; Unity also calls OnEnable here and Start before the first
            // Update, and this stub never calls either.
            Engine.Call(component, "Awake");
            return component;
        }

        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>This object's components of type T, then its descendants', in order.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Inactive objects are included; Unity's GetComponentsInChildren leaves them out
            // unless asked to include them.
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found)
        {
            foreach (Component component in components)
                if (component is T t) found.Add(t);
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.Collect(found);
        }

        /// <summary>Calls the named method, where it has one, on every component of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A missing method is skipped silently, whereas Unity's SendMessage logs an error by
            // default when no component receives it.
            foreach (Component component in components.ToArray())
                Engine.Call(component, methodName, value);
        }
    }

    public static class Engine
    {
        /// <summary>One frame over the given roots and their descendants: Update on each enabled
        /// behaviour of an active object, then one step of each coroutine that was running before it.</summary>
        public static void Frame(float deltaTime, params GameObject[] roots)
        {
            Time.deltaTime = deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject root in roots) behaviours.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
            var running = new List<Coroutine>();
            foreach (MonoBehaviour behaviour in behaviours) running.AddRange(behaviour.coroutines);
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.enabled && behaviour.gameObject.active) Call(behaviour, "Update");
            foreach (Coroutine coroutine in running)
                if (coroutine.owner.coroutines.Contains(coroutine)) coroutine.Step();
        }

        /// <summary>Calls a method of any access by name, as the engine calls its messages; returns null when there is none.</summary>
        internal static object Call(object target, string methodName, params object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
                foreach (MethodInfo method in type.GetMethods(flags))
                    if (method.Name == methodName && method.GetParameters().Length == args.Length)
                        return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            return null;
        }
    }
}
